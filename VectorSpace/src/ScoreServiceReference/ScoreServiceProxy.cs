#pragma warning disable 1591

namespace VectorSpace.ScoreServiceReference {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ScoreRecord : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int scoreField;

        private int waveField;

        private string nameField;

        private System.DateTime timeField;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Score, Wave and Name start at the values given in their DefaultValue attributes.
        /// XmlSerializer leaves out an element whose value equals its DefaultValue, so a new record
        /// is written without these three. Time gets no value here and stays at DateTime's default.
        /// </summary>
        public ScoreRecord() {
            this.scoreField = 0;
            this.waveField = 0;
            this.nameField = "";
        }

        /// <summary>
        /// Order fixes the element sequence in the XML (Score, Wave, Name, Time), so it must stay
        /// in step with what the service expects.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Score {
            get {
                return this.scoreField;
            }
            set {
                // The event fires on every assignment, even when the new value equals the old one.
                this.scoreField = value;
                this.RaisePropertyChanged("Score");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int Wave {
            get {
                return this.waveField;
            }
            set {
                this.waveField = value;
                this.RaisePropertyChanged("Wave");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Time has no DefaultValue attribute, so it is always written, even when it is unset.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public System.DateTime Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
                this.RaisePropertyChanged("Time");
            }
        }

        protected void RaisePropertyChanged(string propertyName) {
            // Reading the delegate into a local first means a handler that unsubscribes between
            // the null check and the call cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetTodaysScoresCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        /// <summary>
        /// Only element 0 is read, and it holds the call's return value.
        /// </summary>
        private object[] results;
        
        public GetTodaysScoresCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ScoreRecord[] Result {
            get {
                // RaiseExceptionIfNecessary throws if the call was cancelled, and throws with the
                // service error as the inner exception if it failed, so callers should check Error
                // or Cancelled before reading Result.
                this.RaiseExceptionIfNecessary();
                return ((ScoreRecord[])(this.results[0]));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class GetAllTimeScoresCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public GetAllTimeScoresCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public ScoreRecord[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ScoreRecord[])(this.results[0]));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class IsHighScoreCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public IsHighScoreCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                // This is an unboxing cast, so it throws if element 0 is null or is not a bool.
                return ((bool)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591
