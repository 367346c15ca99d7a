/*
 * Immutable span given by a start time and a non-negative duration, with helpers that measure
 * elapsed and remaining time relative to a given moment, clamped at zero.
 */
using System;

namespace Agents.AsyncQueue.ValueTypes {
    public class TimeInterval {
        public static TimeInterval Create(DateTime from, TimeSpan duration) {
            if(duration.TotalMilliseconds < 0)
                throw new ArgumentException("duration");
            return new TimeInterval(from, duration);
        }

        public static TimeInterval Create(DateTime from, DateTime to) {
            // Rejects an end before the start; equal times give a zero duration.
            if(from > to)
                throw new ArgumentException("to");
            return new TimeInterval(from, to - from);
        }

        private TimeInterval(DateTime start, TimeSpan duration) {
            Start = start;
            Duration = duration;
        }

        public DateTime Start { get; private set; }
        public TimeSpan Duration { get; private set; }

        public DateTime Finish {
            get { return Start + Duration; }
        }

        public TimeSpan CalcElasped(DateTime relativeTime) {
            return PositiveOrZero(relativeTime - Start);
        }

        /// <summary>
        /// Example: an interval starting at T with 2 s, asked at T+1.5 s, gives 500 ms, and any
        /// moment after T+2 s gives zero.
        /// </summary>
        public TimeSpan CalcExpectToWaitSince(DateTime relativeTime) {
            return PositiveOrZero(Finish - relativeTime);
        }

        private static TimeSpan PositiveOrZero(TimeSpan span) {
            if(span.Ticks <= 0)
                return TimeSpan.Zero;
            else
                return span;
        }
    }
}
