/*
 * A show request with a session ID, name and ad code. AdService fast-forward copies the session ID
 * and code from the matching load.
 */
namespace DORLABEX.Advertisement
{
    public class ArgShowAd
    {
        public int    sessionID = 0;  // > 0
        public string name { get; set; }
        public string adCode    { get; set; }

        public virtual string ToJsonString()
        {
            throw new System.NotImplementedException();
        }
        
        public virtual void FromJsonStringOverwrite(string jsonStr){
        }
    }  
}
