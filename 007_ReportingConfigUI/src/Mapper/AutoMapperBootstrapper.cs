using ReportingConfig.ModelsAndContracts.ModelsDto;
using ReportingConfig.UI.ViewModels.ItemTemplates;

namespace ReportingConfig.UI.Mapper
{
    /// <summary>
    /// Creates the AutoMapper maps the UI uses, once at start-up.
    /// </summary>
    public static class AutoMapperBootstrapper
    {
        public static void Configure()
        {
            AutoMapper.Mapper.CreateMap<ReportConfigDto, ReportConfigEntryViewModel>();
        }
    }
}
