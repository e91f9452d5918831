/*
 * Owned pet row with its level, keyed by PetId, with short JSON names.
 */
using SimpleSQL;
using Newtonsoft.Json;

public class OwnPetRecord
{
    [JsonProperty("i")]
    [PrimaryKey]
    public PetId petId { get; set; }
    [JsonProperty("l")]
    public int level { get; set; }

}
