/*
 * Declares the WCF contract for a remote score service, using the asynchronous Begin/End pattern.
 * Each Begin method sends a request for the named game with a callback and caller state, and
 * returns an IAsyncResult. Passing that result to the matching End method yields the reply.
 * Messages use XmlSerializer formatting and are routed by their SOAP action names.
 */
namespace VectorSpace.ScoreServiceReference {
    
    
    [System.ServiceModel.ServiceContractAttribute()]
    public interface ScoreServiceSoap {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetTodaysScores", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.IAsyncResult BeginGetTodaysScores(string gameName, System.AsyncCallback callback, object asyncState);
        
        VectorSpace.ScoreServiceReference.ScoreRecord[] EndGetTodaysScores(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/GetAllTimeScores", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.IAsyncResult BeginGetAllTimeScores(string gameName, System.AsyncCallback callback, object asyncState);
        
        VectorSpace.ScoreServiceReference.ScoreRecord[] EndGetAllTimeScores(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IsHighScore", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.IAsyncResult BeginIsHighScore(string gameName, int score, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// Returns the service's boolean reply to the IsHighScore request.
        /// </summary>
        bool EndIsHighScore(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/AddScore", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        System.IAsyncResult BeginAddScore(string gameName, int score, int wave, string name, System.AsyncCallback callback, object asyncState);
        
        /// <summary>
        /// No value comes back; calling it completes the AddScore request and surfaces any fault
        /// from it.
        /// </summary>
        void EndAddScore(System.IAsyncResult result);
    }
}
