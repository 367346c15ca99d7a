using Newtonsoft.Json;
using System;

namespace Agents.Valvatix.Module.CommandHandlers.Cancel
{
    public class ComandIdsArgs
    {
        protected ComandIdsArgs()
        {

        }

        public static ComandIdsArgs Deserialize(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return Create();
            }
            return JsonConvert.DeserializeObject<ComandIdsArgs>(value);
        }

        public static ComandIdsArgs Create(params Guid[] commandIds)
        {
            return new ComandIdsArgs(commandIds);
        }

        protected ComandIdsArgs(params Guid[] commandIds)
        {
            CommandIds = commandIds;
        }

        public Guid[] CommandIds { get; set; }

        public bool IsEmpty
        {
            get {
                return CommandIds == null
                    || CommandIds.Length == 0;
            }
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
