/*
 * An integer stat clamped to [min, max] that raises ValueChanged on each nonzero change. It also
 * latches a flag once it hits its losing end: min for a normal stat, max for an inversed one.
 */
namespace Quacker
{
    public class Stat
    {
        public delegate void StatEvent();

        public int value, max, min;
        private bool hasSafeZone = false;

        public event StatEvent ValueChanged;
        private bool hasReachedMin = false;
        private bool isInversedStat = false;
        
        /// <summary>
        /// The starting value is stored without clamping.
        /// </summary>
        public Stat(int minimumValue, int maximumValue, int startingValue, bool inversedStat, bool safeZone = false)
        {
            value = startingValue;
            min = minimumValue;
            max = maximumValue;
            hasSafeZone = safeZone;
            isInversedStat = inversedStat;
        }

        public void AddAmount(int amount)
        {
            if (amount != 0)
            {
                value += amount;
                value = UnityEngine.Mathf.Clamp(value, min, max);
                // Fires after clamping but before the flag updates, so handlers still see the old
                // HasReachedMinValue; it fires even when clamping leaves the value unchanged.
                ValueChanged?.Invoke();
                if(!isInversedStat)
                {
                    if (value == min)
                        hasReachedMin = true;
                }
                else
                {
                    if(value == max)
                        hasReachedMin = true;
                }
            }
        }

        public bool HasReachedMinValue()
        {
            return hasReachedMin;
        }

        public int InverseValue()
        {
            // Mirrors the value within its range: with min 0, max 10 and value 3 it returns 7.
            return (max - (value - min));
        }
    }
}
