/*
 * Counts a millisecond budget down by each frame's elapsed time from GameManager, and signals the
 * condition once the budget runs out.
 */
namespace DraleTra.LightHouse.GameEngine.Conditions
{
    public class TimerCondition : Condition
    {
        public double RemainingTime;


        public TimerCondition(double ms)
        {
            this.RemainingTime = ms;
        }

        public override void CheckCondition()
        {
            this.RemainingTime -= GameManager.Current.CurrentElapsed.TotalMilliseconds;

            if (RemainingTime <= 0)
            {
                // Clamped so the remaining time never reads as negative.
                this.RemainingTime = 0;
                OnConditionMet();
            }
        }
    }
}
