/*
 * The JSON schema version and the build tool version, as strings.
 */
namespace LivingDoc.Dtos
{
    public class Versions
    {
        public string JSONSchemaVersion { get; set; }
        public string BuildToolVersion { get; set; }
    }
}
