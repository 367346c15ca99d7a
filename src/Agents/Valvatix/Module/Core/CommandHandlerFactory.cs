/*
 * Records a handler type together with a name and version, and creates new handler instances of
 * that type on demand; CreateFor is the only way to build one.
 */
using System;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.Core
{
    public sealed class CommandHandlerFactory
    {
        private readonly Type type;

        public string Name { get; }

        public int Version { get; }

        private CommandHandlerFactory(Type type, string name, int version)
        {
            this.type = type;
            Name = name;
            Version = version;
        }

        public ICommandHandler Create()
        {
            // Uses the parameterless constructor that CreateFor's new() constraint guarantees,
            // returning a fresh handler on each call.
            return (ICommandHandler) Activator.CreateInstance(type);
        }

        public static CommandHandlerFactory CreateFor<T>(string name, int version = 0)
            where T : ICommandHandler, new()
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException(nameof(name));
            }

            return new CommandHandlerFactory(typeof(T), name, version);
        }
    }
}
