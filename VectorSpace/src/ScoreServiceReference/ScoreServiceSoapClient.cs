/*
 * Gives the game an event-based asynchronous client for a SOAP score service with four operations:
 * today's scores, all-time scores, a high-score check and adding a score. Each public XAsync
 * method packs its arguments into an object array and hands them to ClientBase.InvokeAsync
 * together with three delegates. InvokeAsync later calls OnBeginX, then OnEndX, and last
 * OnXCompleted, which raises the XCompleted event with the result, error, cancellation flag and
 * user state. OnBeginX goes through the explicit ScoreServiceSoap implementation to base.Channel,
 * which CreateChannel supplies as the nested channel class that sends each operation by name.
 * Endpoint settings come from ClientBase's defaults, from a ServiceReferences.ClientConfig file
 * read by ConfiguredEndpoint, or from a binding and address the caller passes in.
 */
namespace VectorSpace.ScoreServiceReference {
    using System;
    using System.Linq;
    using System.Xml.Linq;


    /// <summary>
    /// The debugger steps over every member of this class instead of entering it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ScoreServiceSoapClient : System.ServiceModel.ClientBase<VectorSpace.ScoreServiceReference.ScoreServiceSoap>, VectorSpace.ScoreServiceReference.ScoreServiceSoap {
        
        /// <summary>
        /// Each operation has three delegates: begin, end and completion. Each stays null until
        /// that operation's first XAsync call creates it, and later calls reuse the same instances
        /// instead of allocating new ones. The three are always passed together to InvokeAsync.
        /// </summary>
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate onBeginGetTodaysScoresDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate onEndGetTodaysScoresDelegate;
        
        private System.Threading.SendOrPostCallback onGetTodaysScoresCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate onBeginGetAllTimeScoresDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate onEndGetAllTimeScoresDelegate;
        
        private System.Threading.SendOrPostCallback onGetAllTimeScoresCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate onBeginIsHighScoreDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate onEndIsHighScoreDelegate;
        
        private System.Threading.SendOrPostCallback onIsHighScoreCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate onBeginAddScoreDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate onEndAddScoreDelegate;
        
        private System.Threading.SendOrPostCallback onAddScoreCompletedDelegate;
        
        /// <summary>
        /// Open and Close follow the same three-delegate pattern, but they act on the client's
        /// communication object itself, not on a service operation.
        /// </summary>
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate onBeginOpenDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate onBeginCloseDelegate;
        
        private System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        /// <summary>
        /// All settings come from ClientBase's parameterless constructor; ConfiguredEndpoint is not
        /// used on this path.
        /// </summary>
        public ScoreServiceSoapClient() {
        }
        
        /// <summary>
        /// Uses the named configured endpoint whole, so binding, contract and address all come from
        /// the file.
        /// </summary>
        public ScoreServiceSoapClient(string endpointConfigurationName) : 
                base(ConfiguredEndpoint(endpointConfigurationName)) {
        }
        
        /// <summary>
        /// Keeps the configured binding but replaces the configured address with remoteAddress,
        /// given here as a URI string.
        /// </summary>
        public ScoreServiceSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(ConfiguredEndpoint(endpointConfigurationName).Binding, new System.ServiceModel.EndpointAddress(remoteAddress)) {
        }
        
        /// <summary>
        /// Same as the string overload, but takes an EndpointAddress that is already built.
        /// </summary>
        public ScoreServiceSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ConfiguredEndpoint(endpointConfigurationName).Binding, remoteAddress) {
        }
        
        /// <summary>
        /// Reads the named endpoint and its basicHttpBinding from ServiceReferences.ClientConfig
        /// beside the application, as the Silverlight runtime did.
        /// </summary>
        private static System.ServiceModel.Description.ServiceEndpoint ConfiguredEndpoint(string endpointConfigurationName) {
            // A missing file makes Load throw. A missing root child named system.serviceModel
            // gives null here, and the next line then throws NullReferenceException.
            XElement model = XDocument.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "ServiceReferences.ClientConfig")).Root.Element("system.serviceModel");
            // First throws InvalidOperationException when no endpoint carries the requested name.
            // With duplicate names, the earliest one in document order wins. The string cast of a
            // missing attribute is null, so a null name matches only an endpoint that has no name
            // attribute.
            XElement endpoint = model.Element("client").Elements("endpoint").First(x => ((string)(x.Attribute("name"))) == endpointConfigurationName);
            // The binding is found by the endpoint's bindingConfiguration value. Only
            // basicHttpBinding entries are searched, so an endpoint that points at any other
            // binding type matches nothing, and First throws.
            XElement settings = model.Element("bindings").Element("basicHttpBinding").Elements("binding").First(x => ((string)(x.Attribute("name"))) == ((string)(endpoint.Attribute("bindingConfiguration"))));
            // Enum.Parse is case-sensitive here, so the mode text must match a
            // BasicHttpSecurityMode member name exactly, such as None or Transport. Unknown text
            // throws ArgumentException, and a missing security element throws
            // NullReferenceException.
            System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding(Enum.Parse<System.ServiceModel.BasicHttpSecurityMode>(((string)(settings.Element("security").Attribute("mode")))));
            // The explicit int and long conversions of XAttribute throw ArgumentNullException when
            // the attribute is absent, and FormatException when its text is not a number. Both
            // size attributes are therefore required; a value of 65536 sets a 65536-byte limit.
            binding.MaxBufferSize = ((int)(settings.Attribute("maxBufferSize")));
            binding.MaxReceivedMessageSize = ((long)(settings.Attribute("maxReceivedMessageSize")));
            // The contract description is built from the ScoreServiceSoap interface. The operation
            // names the nested channel class sends must therefore exist on that contract.
            return new System.ServiceModel.Description.ServiceEndpoint(System.ServiceModel.Description.ContractDescription.GetContract(typeof(ScoreServiceSoap)), binding, new System.ServiceModel.EndpointAddress(((string)(endpoint.Attribute("address")))));
        }
        
        /// <summary>
        /// Bypasses the configuration file entirely, so the caller fully controls the binding and
        /// address.
        /// </summary>
        public ScoreServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// Events for operations with a result carry it in typed event args. AddScore, Open and
        /// Close return nothing, so their events use plain AsyncCompletedEventArgs with only error,
        /// cancellation and user state.
        /// </summary>
        public event System.EventHandler<GetTodaysScoresCompletedEventArgs> GetTodaysScoresCompleted;

        public event System.EventHandler<GetAllTimeScoresCompletedEventArgs> GetAllTimeScoresCompleted;

        public event System.EventHandler<IsHighScoreCompletedEventArgs> IsHighScoreCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> AddScoreCompleted;

        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        /// <summary>
        /// These explicit implementations can only be reached through a ScoreServiceSoap reference.
        /// Each one forwards straight to base.Channel, which is the instance CreateChannel returns.
        /// </summary>
        System.IAsyncResult ScoreServiceReference.ScoreServiceSoap.BeginGetTodaysScores(string gameName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetTodaysScores(gameName, callback, asyncState);
        }
        
        VectorSpace.ScoreServiceReference.ScoreRecord[] ScoreServiceReference.ScoreServiceSoap.EndGetTodaysScores(System.IAsyncResult result) {
            return base.Channel.EndGetTodaysScores(result);
        }
        
        /// <summary>
        /// InvokeAsync calls this with the array built in GetTodaysScoresAsync, so index 0 must
        /// hold the game name to match that packing.
        /// </summary>
        private System.IAsyncResult OnBeginGetTodaysScores(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string gameName = ((string)(inValues[0]));
            return ((ScoreServiceSoap)(this)).BeginGetTodaysScores(gameName, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the score array as the single element of the results array, which the completed
        /// callback passes on as e.Results. An exception raised by EndGetTodaysScores reaches the
        /// completed callback as e.Error instead.
        /// </summary>
        private object[] OnEndGetTodaysScores(System.IAsyncResult result) {
            VectorSpace.ScoreServiceReference.ScoreRecord[] retVal = ((ScoreServiceSoap)(this)).EndGetTodaysScores(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs as the completion callback that InvokeAsync receives. With no subscriber, the
        /// result and any error are dropped without notice.
        /// </summary>
        private void OnGetTodaysScoresCompleted(object state) {
            if ((this.GetTodaysScoresCompleted != null)) {
                System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetTodaysScoresCompleted(this, new GetTodaysScoresCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without user state; passing null means handlers cannot tell overlapping
        /// requests apart by e.UserState.
        /// </summary>
        public void GetTodaysScoresAsync(string gameName) {
            this.GetTodaysScoresAsync(gameName, null);
        }
        
        public void GetTodaysScoresAsync(string gameName, object userState) {
            if ((this.onBeginGetTodaysScoresDelegate == null)) {
                this.onBeginGetTodaysScoresDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate(this.OnBeginGetTodaysScores);
            }
            if ((this.onEndGetTodaysScoresDelegate == null)) {
                this.onEndGetTodaysScoresDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate(this.OnEndGetTodaysScores);
            }
            if ((this.onGetTodaysScoresCompletedDelegate == null)) {
                this.onGetTodaysScoresCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTodaysScoresCompleted);
            }
            // InvokeAsync returns at once, and the result arrives later through
            // GetTodaysScoresCompleted. The one-element array here is what OnBeginGetTodaysScores
            // unpacks.
            base.InvokeAsync(this.onBeginGetTodaysScoresDelegate, new object[] {
                        gameName}, this.onEndGetTodaysScoresDelegate, this.onGetTodaysScoresCompletedDelegate, userState);
        }
        
        System.IAsyncResult ScoreServiceReference.ScoreServiceSoap.BeginGetAllTimeScores(string gameName, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAllTimeScores(gameName, callback, asyncState);
        }
        
        VectorSpace.ScoreServiceReference.ScoreRecord[] ScoreServiceReference.ScoreServiceSoap.EndGetAllTimeScores(System.IAsyncResult result) {
            return base.Channel.EndGetAllTimeScores(result);
        }
        
        /// <summary>
        /// Same unpacking as for today's scores: the game name sits at index 0.
        /// </summary>
        private System.IAsyncResult OnBeginGetAllTimeScores(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string gameName = ((string)(inValues[0]));
            return ((ScoreServiceSoap)(this)).BeginGetAllTimeScores(gameName, callback, asyncState);
        }
        
        /// <summary>
        /// The all-time score array becomes element 0 of the results array.
        /// </summary>
        private object[] OnEndGetAllTimeScores(System.IAsyncResult result) {
            VectorSpace.ScoreServiceReference.ScoreRecord[] retVal = ((ScoreServiceSoap)(this)).EndGetAllTimeScores(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Builds typed event args from the results array that OnEndGetAllTimeScores produced.
        /// </summary>
        private void OnGetAllTimeScoresCompleted(object state) {
            if ((this.GetAllTimeScoresCompleted != null)) {
                System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.GetAllTimeScoresCompleted(this, new GetAllTimeScoresCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAllTimeScoresAsync(string gameName) {
            this.GetAllTimeScoresAsync(gameName, null);
        }
        
        /// <summary>
        /// Sends only the game name. This call differs from GetTodaysScoresAsync only in the
        /// operation it reaches.
        /// </summary>
        public void GetAllTimeScoresAsync(string gameName, object userState) {
            if ((this.onBeginGetAllTimeScoresDelegate == null)) {
                this.onBeginGetAllTimeScoresDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate(this.OnBeginGetAllTimeScores);
            }
            if ((this.onEndGetAllTimeScoresDelegate == null)) {
                this.onEndGetAllTimeScoresDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate(this.OnEndGetAllTimeScores);
            }
            if ((this.onGetAllTimeScoresCompletedDelegate == null)) {
                this.onGetAllTimeScoresCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAllTimeScoresCompleted);
            }
            base.InvokeAsync(this.onBeginGetAllTimeScoresDelegate, new object[] {
                        gameName}, this.onEndGetAllTimeScoresDelegate, this.onGetAllTimeScoresCompletedDelegate, userState);
        }
        
        System.IAsyncResult ScoreServiceReference.ScoreServiceSoap.BeginIsHighScore(string gameName, int score, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginIsHighScore(gameName, score, callback, asyncState);
        }
        
        bool ScoreServiceReference.ScoreServiceSoap.EndIsHighScore(System.IAsyncResult result) {
            return base.Channel.EndIsHighScore(result);
        }
        
        /// <summary>
        /// Unpacks the array built in IsHighScoreAsync by position. For IsHighScoreAsync("Vector",
        /// 1200), inValues is {"Vector", 1200}, so index 1 unboxes to the int 1200. Swapping the
        /// order in either place makes a cast throw InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBeginIsHighScore(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string gameName = ((string)(inValues[0]));
            int score = ((int)(inValues[1]));
            return ((ScoreServiceSoap)(this)).BeginIsHighScore(gameName, score, callback, asyncState);
        }
        
        /// <summary>
        /// The bool answer is boxed into the one-element results array.
        /// </summary>
        private object[] OnEndIsHighScore(System.IAsyncResult result) {
            bool retVal = ((ScoreServiceSoap)(this)).EndIsHighScore(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Passes the results array on; the typed event args read the bool from it.
        /// </summary>
        private void OnIsHighScoreCompleted(object state) {
            if ((this.IsHighScoreCompleted != null)) {
                System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.IsHighScoreCompleted(this, new IsHighScoreCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void IsHighScoreAsync(string gameName, int score) {
            this.IsHighScoreAsync(gameName, score, null);
        }
        
        public void IsHighScoreAsync(string gameName, int score, object userState) {
            if ((this.onBeginIsHighScoreDelegate == null)) {
                this.onBeginIsHighScoreDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate(this.OnBeginIsHighScore);
            }
            if ((this.onEndIsHighScoreDelegate == null)) {
                this.onEndIsHighScoreDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate(this.OnEndIsHighScore);
            }
            if ((this.onIsHighScoreCompletedDelegate == null)) {
                this.onIsHighScoreCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnIsHighScoreCompleted);
            }
            // score is boxed as an int. It must stay an int so the unboxing cast in
            // OnBeginIsHighScore succeeds.
            base.InvokeAsync(this.onBeginIsHighScoreDelegate, new object[] {
                        gameName,
                        score}, this.onEndIsHighScoreDelegate, this.onIsHighScoreCompletedDelegate, userState);
        }

        /// <summary>
        /// Forwards all four values unchanged; no check of score, wave or name happens on the
        /// client.
        /// </summary>
        System.IAsyncResult ScoreServiceReference.ScoreServiceSoap.BeginAddScore(string gameName, int score, int wave, string name, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddScore(gameName, score, wave, name, callback, asyncState);
        }

        void ScoreServiceReference.ScoreServiceSoap.EndAddScore(System.IAsyncResult result) {
            base.Channel.EndAddScore(result);
        }

        /// <summary>
        /// Positions 0 to 3 must match the packing order in AddScoreAsync: gameName, score, wave,
        /// then name.
        /// </summary>
        private System.IAsyncResult OnBeginAddScore(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string gameName = ((string)(inValues[0]));
            int score = ((int)(inValues[1]));
            int wave = ((int)(inValues[2]));
            string name = ((string)(inValues[3]));
            return ((ScoreServiceSoap)(this)).BeginAddScore(gameName, score, wave, name, callback, asyncState);
        }

        /// <summary>
        /// AddScore has no return value, so null stands in for the results array, and the completed
        /// handler never reads results.
        /// </summary>
        private object[] OnEndAddScore(System.IAsyncResult result) {
            ((ScoreServiceSoap)(this)).EndAddScore(result);
            return null;
        }

        /// <summary>
        /// Uses plain AsyncCompletedEventArgs because there is no result to expose. Callers learn
        /// of a failed submission only through Error.
        /// </summary>
        private void OnAddScoreCompleted(object state) {
            if ((this.AddScoreCompleted != null)) {
                System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.AddScoreCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        public void AddScoreAsync(string gameName, int score, int wave, string name) {
            this.AddScoreAsync(gameName, score, wave, name, null);
        }

        /// <summary>
        /// All four arguments travel in one array in this fixed order, which OnBeginAddScore relies
        /// on.
        /// </summary>
        public void AddScoreAsync(string gameName, int score, int wave, string name, object userState) {
            if ((this.onBeginAddScoreDelegate == null)) {
                this.onBeginAddScoreDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate(this.OnBeginAddScore);
            }
            if ((this.onEndAddScoreDelegate == null)) {
                this.onEndAddScoreDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate(this.OnEndAddScore);
            }
            if ((this.onAddScoreCompletedDelegate == null)) {
                this.onAddScoreCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddScoreCompleted);
            }
            base.InvokeAsync(this.onBeginAddScoreDelegate, new object[] {
                        gameName,
                        score,
                        wave,
                        name}, this.onEndAddScoreDelegate, this.onAddScoreCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Reuses the InvokeAsync pattern to open the client's own communication object. inValues
        /// is not read, and OpenAsync passes null for it.
        /// </summary>
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        /// <summary>
        /// Opening yields no result, so null is returned as the results array.
        /// </summary>
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        /// <summary>
        /// Passes null as the input array, since BeginOpen takes no arguments.
        /// </summary>
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Mirrors OnBeginOpen: it closes the client's communication object and ignores inValues.
        /// </summary>
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        /// <summary>
        /// Closing yields no result, so null is returned as the results array.
        /// </summary>
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ScoreServiceSoap>.InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        /// <summary>
        /// Once the close finishes, CloseCompleted is raised. A failure while closing appears as
        /// e.Error.
        /// </summary>
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new System.ServiceModel.ClientBase<ScoreServiceSoap>.EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        /// <summary>
        /// ClientBase calls this to obtain base.Channel, so every explicit ScoreServiceSoap member
        /// above ends in the nested channel class.
        /// </summary>
        protected override VectorSpace.ScoreServiceReference.ScoreServiceSoap CreateChannel() {
            return new ScoreServiceSoapClientChannel(this);
        }
        
        /// <summary>
        /// Turns each contract call into ChannelBase.BeginInvoke and EndInvoke, with the operation
        /// name given as a string. That string has to match an operation on the ScoreServiceSoap
        /// contract, or the call fails at run time.
        /// </summary>
        private class ScoreServiceSoapClientChannel : ChannelBase<ScoreServiceSoap>, ScoreServiceSoap {
            
            public ScoreServiceSoapClientChannel(System.ServiceModel.ClientBase<VectorSpace.ScoreServiceReference.ScoreServiceSoap> client) : 
                    base(client) {
            }
            
            /// <summary>
            /// Arguments are placed in the array in the contract's parameter order.
            /// </summary>
            public System.IAsyncResult BeginGetTodaysScores(string gameName, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = gameName;
                System.IAsyncResult _result = base.BeginInvoke("GetTodaysScores", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The empty array would receive out parameters, which this operation does not have.
            /// The untyped result is cast to ScoreRecord[].
            /// </summary>
            public VectorSpace.ScoreServiceReference.ScoreRecord[] EndGetTodaysScores(System.IAsyncResult result) {
                object[] _args = new object[0];
                VectorSpace.ScoreServiceReference.ScoreRecord[] _result = ((VectorSpace.ScoreServiceReference.ScoreRecord[])(base.EndInvoke("GetTodaysScores", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetAllTimeScores(string gameName, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = gameName;
                System.IAsyncResult _result = base.BeginInvoke("GetAllTimeScores", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// Same as EndGetTodaysScores, but for the all-time operation.
            /// </summary>
            public VectorSpace.ScoreServiceReference.ScoreRecord[] EndGetAllTimeScores(System.IAsyncResult result) {
                object[] _args = new object[0];
                VectorSpace.ScoreServiceReference.ScoreRecord[] _result = ((VectorSpace.ScoreServiceReference.ScoreRecord[])(base.EndInvoke("GetAllTimeScores", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Two arguments are sent: game name first, then score.
            /// </summary>
            public System.IAsyncResult BeginIsHighScore(string gameName, int score, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = gameName;
                _args[1] = score;
                System.IAsyncResult _result = base.BeginInvoke("IsHighScore", _args, callback, asyncState);
                return _result;
            }
            
            /// <summary>
            /// The untyped result is unboxed to bool.
            /// </summary>
            public bool EndIsHighScore(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("IsHighScore", _args, result)));
                return _result;
            }
            
            /// <summary>
            /// Four arguments are sent in contract order: gameName, score, wave, name.
            /// </summary>
            public System.IAsyncResult BeginAddScore(string gameName, int score, int wave, string name, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[4];
                _args[0] = gameName;
                _args[1] = score;
                _args[2] = wave;
                _args[3] = name;
                System.IAsyncResult _result = base.BeginInvoke("AddScore", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// EndInvoke is still needed although there is no result. It completes the call and
            /// throws any fault the service returned.
            /// </summary>
            public void EndAddScore(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("AddScore", _args, result);
            }
        }
    }
}
