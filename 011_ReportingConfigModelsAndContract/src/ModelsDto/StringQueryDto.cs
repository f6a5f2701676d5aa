/*
 * Single-property wrapper carrying one string in ReturnValue, with no logic.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class StringQueryDto
    {
        public string ReturnValue { get; set; }
    }
}
