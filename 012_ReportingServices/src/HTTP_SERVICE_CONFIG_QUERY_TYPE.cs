/*
 * Query modes for the QueryDesc field of HTTP_SERVICE_CONFIG_URLACL_QUERY, passed to
 * HttpQueryServiceConfiguration.
 */
namespace ReportingServices {
    internal enum HTTP_SERVICE_CONFIG_QUERY_TYPE : int {
        HttpServiceConfigQueryExact,
        HttpServiceConfigQueryNext,
        HttpServiceConfigQueryMax
    }
}
