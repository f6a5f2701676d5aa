/*
 * Single-property wrapper carrying one integer in ReturnValue, with no other logic.
 */
namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    public class IntQueryDto
    {
        public int ReturnValue { get; set; }
    }
}
