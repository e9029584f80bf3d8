/*
 * A load request carrying the session ID that ties later events to it, plus the ad code. The base
 * JSON writer throws and the base reader ignores its input.
 */
namespace DORLABEX.Advertisement
{
    // ----------------------------------
    // 加载参数
    // ----------------------------------
    
    public class ArgLoadAd
    {
        public int    sessionID { get; set; }
        public string adCode    { get; set; }
        
        public virtual string ToJsonString()
        {
            throw new System.NotImplementedException();
        }

        public virtual void FromJsonStringOverwrite(string jsonStr){
        }
    }
}
