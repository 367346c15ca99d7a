namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    public class WsaConfig
    {
        public string DealerId { get; set; }
        public string Base64Pass { get; set; }
    }
}
