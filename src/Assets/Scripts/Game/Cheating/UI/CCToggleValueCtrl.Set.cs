/*
 * Sets the toggle's state from any value Convert.ToBoolean accepts, for example 1 or "true".
 */
namespace DORLABEX.Cheating {
    public partial class CCToggleValueCtrl {
        public override void Set<T>(T newValue) {
            target.isOn = System.Convert.ToBoolean(newValue);
        }
    }
}
