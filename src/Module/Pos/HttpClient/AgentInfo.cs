namespace Module.Pos.HttpClient
{
    /// <summary>The software that sends the requests: sent in the AgentName and AgentVersion headers.</summary>
    public class AgentInfo
    {
        public AgentInfo(string name, string version)
        {
            this.Name = name;
            this.Version = version;
        }

        public string Name { get; }

        public string Version { get; }
    }
}
