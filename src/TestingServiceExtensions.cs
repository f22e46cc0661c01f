/*
 * Registers loggers that write to the test output: any ILogger<T> resolves to a transient
 * XunitTestLogger<T>, and ILoggerFactory to a singleton XunitLoggerFactory.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace MileZo.Testing.UnitTest
{
    /// <summary>
    /// Test Service Extension
    /// </summary>
    public static class TestingServiceExtensions
    {
        /// <summary>
        /// Xunit logger
        /// </summary>
        /// <param name="services"></param>
        /// <returns></returns>
        public static IServiceCollection AddXunitLogging(this IServiceCollection services)
        {
            // This open generic registration covers every T in one line.
            services.AddTransient(typeof(ILogger<>), typeof(XunitTestLogger<>));

            services.AddSingleton<ILoggerFactory, XunitLoggerFactory>();

            return services;
        }
    }
}
