/*
 * Holds a loyalty calculation outcome as a total bonus plus per-program results, and each program
 * result lists its operations. ToString at each level hands its array to AppendSequence. Logging a
 * LoyaltyResult therefore prints the bonus line, then each program header followed by its
 * operations.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Text;
using Module.Common.Extensions;

namespace Pos.Api.v2.Contracts
{
	[DataContract(Name = "loyaltyProgramResult")]
	public sealed class LoyaltyProgramResult
    {
        [DataMember(Name = "programId")]
        [JsonProperty("programId")]
        public Guid ProgramId { get; set; }

        [DataMember(Name = "name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [DataMember(Name = "operations")]
        [JsonProperty("operations")]
        public LoyaltyOperation[] Operations { get; set; }

        public override string ToString()
        {
            // The header ends with a newline before the operations are appended, so they start on
            // the line after it.
            return new StringBuilder().Append("ProgramId:" + ProgramId)
                                      .Append(" Name:[" + Name + "]")
                                      .AppendLine(" Operations:")
                                      .AppendSequence(Operations)
                                      .ToString();
        }
    }

    [DataContract(Name = "loyaltyResult")]
    public sealed class LoyaltyResult
    {
		/// <summary>
		/// Every access builds a new instance with an empty program array and a TotalBonus of 0, so
		/// changes made by one caller do not reach another.
		/// </summary>
		public static LoyaltyResult Empty { get { return new LoyaltyResult { ProgramResults = new LoyaltyProgramResult[] {}}; } }

        [DataMember(Name = "totalBonus")]
        [JsonProperty("totalBonus")]
        public decimal TotalBonus { get; set; }

        [DataMember(Name = "programResults")]
        [JsonProperty("programResults")]
        public LoyaltyProgramResult[] ProgramResults { get; set; }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // The bonus line is written only for a positive total; with TotalBonus 0 or below,
            // only the program results appear.
            if (TotalBonus > 0)
            {
                sb.AppendLine("TotalBonus: " + TotalBonus);
            }
            sb.AppendSequence(ProgramResults);

            return sb.ToString();
        }
    }
}
