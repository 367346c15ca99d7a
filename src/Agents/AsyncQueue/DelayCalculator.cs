/*
 * Maps an integer, such as a queue length or an attempt count, to a delay that is clamped at both
 * ends and linear in between. Instances are immutable and are built through the three factories.
 */
using System;

namespace Agents.AsyncQueue {
    /// <summary>
    /// delay(param) - linear dependence
    /// 
    /// delay(minParam) = minDelay
    /// delay(maxParam) = maxDelay
    /// 
    /// delay(param:param<minParam) = minDelay
    /// delay(param:param>maxParam) = maxDelay
    /// </summary>
    public class DelayCalculator {
        /// <summary>
        /// Returns a new instance on each access. With both bounds at zero, every parameter falls
        /// into a clamped branch, so no interpolation or division by zero occurs.
        /// </summary>
        public static DelayCalculator NoDelay {
            get { return new DelayCalculator(TimeSpan.Zero, TimeSpan.Zero, 0, 0); }
        }

        public static DelayCalculator CreateFixedDelay(TimeSpan delay) {
            return new DelayCalculator(delay, delay, 0, 0);
        }

        public static DelayCalculator CreateBoundedLinearDelay(TimeSpan minDelay, TimeSpan maxDelay, int minParameter = 3, int maxParameter = 13) {
            return new DelayCalculator(minDelay, maxDelay, minParameter, maxParameter);
        }

        private readonly TimeSpan minDelay;
        private readonly TimeSpan maxDelay;
        private readonly int minParameter;
        private readonly int maxParameter;

        private DelayCalculator(TimeSpan minDelay, TimeSpan maxDelay, int minParameter = 3, int maxParameter = 13) {
            this.minParameter = minParameter;
            this.maxParameter = maxParameter;
            this.minDelay = minDelay;
            this.maxDelay = maxDelay;
        }

        public TimeSpan GetFor(int parameter) {
            // When the parameter bounds come in reverse order, the clamping is mirrored. The
            // interpolation below still yields t between 0 and 1 because the numerator and
            // denominator change sign together.
            if(minParameter <= maxParameter) {
                if(parameter <= minParameter)
                    return minDelay;
                if(parameter >= maxParameter)
                    return maxDelay;
            } else {
                if(parameter <= maxParameter)
                    return maxDelay;
                if(parameter > minParameter)
                    return minDelay;
            }

            // Example with delays 0 to 2 s over parameters 3 to 20: parameter 8 gives t = 5/17, so
            // about 588 ms.
            var t = (parameter - minParameter)/(double)(maxParameter - minParameter);
            return minDelay + TimeSpan.FromMilliseconds((maxDelay.TotalMilliseconds - minDelay.TotalMilliseconds)*t);
        }
    }
}
