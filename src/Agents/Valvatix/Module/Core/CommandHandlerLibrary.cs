/*
 * Maps lowercased handler names to their factories, so CreateOrNull can build a fresh handler for
 * a command name regardless of letter case.
 */
using System;
using System.Collections.Generic;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.Core
{
    public sealed class CommandHandlerLibrary
    {
        public IEnumerable<CommandHandlerFactory> Factories => library.Values;

        private readonly Dictionary<string, CommandHandlerFactory> library = new Dictionary<string, CommandHandlerFactory>();

        public CommandHandlerLibrary(params CommandHandlerFactory[] factories)
        {
            foreach (CommandHandlerFactory factory in factories)
            {
                // Names are lowercased with the current culture. Two factories whose names differ
                // only in case throw ArgumentException carrying the lowered name.
                var name = factory.Name.ToLower();
                if (library.ContainsKey(name))
                {
                    throw new ArgumentException(name);
                }


                library.Add(name, factory);
            }
        }

        public ICommandHandler CreateOrNull(string name)
        {
            // Unknown names return null, which CommandScheduler reports as NotFound; a null name
            // throws NullReferenceException here.
            var key = name.ToLower();
            if (!library.ContainsKey(key))
            {
                return null;
            }

            return library[key].Create();
        }
    }
}
