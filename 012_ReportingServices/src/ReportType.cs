/*
 * Report kinds are numbered implicitly from zero, so Legacy is 0 and ZeroConfig is 8.
 */
namespace ReportingServices {
    public enum ReportType : int {
        Legacy,
        Standard,
        Live,
        Config,
        StandardLegacy,
        StandardNextGeneration,
        LiveLegacy,
        LiveNextGeneration,
        ZeroConfig
    }
}
