/*
 * Times one step of a camera sequence: a duration with a focus target and scale, an optional
 * callback run at start, and an event raised once elapsed time reaches the duration. Time is added
 * through Update and can begin from time carried over from the previous step.
 */
using System;
using System.Linq;

namespace DraleTra.LightHouse.GameEngine.Cameras
{
    public class SequenceItem : IDisposable
    {
        #region Private Fields

        private EventHandler sequenceItemComplete;
        private double elapsed;
        public double Duration;
        public IFocus Focus;
        public double Scale;
        public Action StartCallBack;

        #endregion Private Fields

        #region Public Events

        public event EventHandler SequenceItemComplete
        {
            add
            {
                sequenceItemComplete += value;
            }
            remove
            {
                sequenceItemComplete -= value;
            }
        }

        #endregion Public Events

        #region Public Properties

        public double RemainingTime
        {
            // Goes negative after overshoot: Duration 2 and elapsed 2.3 give -0.3.
            get { return this.Duration - elapsed; }
        }

        public double ElapsedPercent
        {
            // Capped at 1, which lets Update test for completion with an equality check.
            get { return Math.Min(1, elapsed / Duration); }
        }

        #endregion Public Properties

        public SequenceItem(double duration, IFocus focus, double scale)
            : this(duration, focus, scale, null)
        {
        }

        public SequenceItem(double duration, IFocus focus, double scale, Action startCallBack)
        {
            Duration = duration;
            Focus = focus;
            Scale = scale;
            StartCallBack = startCallBack;
            elapsed = 0;
        }

        #region Public Methods

        public void StartSequence()
        {
            this.StartSequence(0);
        }

        public void StartSequence(double carryOverTime)
        {
            // Starting from the carried-over time keeps the previous step's overshoot from being
            // lost.
            elapsed = carryOverTime;

            if (StartCallBack != null)
                StartCallBack();
        }

        internal void Update(double elapsedSeconds)
        {
            elapsed += elapsedSeconds;

            // Fires on every Update after the duration is reached, not only the first one, for as
            // long as a handler is attached.
            if (ElapsedPercent == 1 && sequenceItemComplete != null)
                sequenceItemComplete(this, EventArgs.Empty);
        }

        #endregion Public Methods

        #region IDisposable Members

        public void Dispose()
        {
            sequenceItemComplete = null;
            StartCallBack = null;
            Focus = null;
        }

        #endregion
    }
}
