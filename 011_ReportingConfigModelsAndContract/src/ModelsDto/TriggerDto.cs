namespace ReportingConfig.ModelsAndContracts.ModelsDto
{
    /// <summary>
    /// A task trigger, as listed by the design-time repository.
    /// </summary>
    public class TriggerDto
    {
    }
}
