/*
 * Mutable command as received for execution, identified by Id and dispatched by Name, with log
 * formatting that keeps long arguments out of log lines.
 */
using System;

namespace Agents.Valvatix.Module.Dto
{
    public class Command
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Arguments { get; set; }

        public override string ToString()
        {
            return $"{nameof(Id)}: {Id}, {nameof(Name)}: {Name}, {nameof(Arguments)}: {Arguments?.Length ?? 0} b";
        }

        public string ToInfoLogString()
        {
            string args;
            // Arguments over 120 characters are replaced by their length, so 300 characters log as
            // "300 b"; null arguments log as "---".
            if (Arguments != null && Arguments.Length > 120)
            {
                args = Arguments.Length + " b";
            }
            else
            {
                args = Arguments;
            }

            return $"{nameof(Id)}: {Id}, {nameof(Name)}: {Name}, {nameof(Arguments)}: {args ?? "---"}";
        }
    }
}
