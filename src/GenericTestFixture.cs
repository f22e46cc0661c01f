/*
 * Holds the configuration and service collection shared by the tests of one class and builds the
 * root provider lazily. Configuration comes from an optional appsettings.json in the current
 * directory. The collection starts with that configuration, xUnit logging, options and the
 * collection itself. On first access of RootServiceProvider, the ConfigureServices callback runs
 * and the provider is built; later changes to the collection or the callback have no effect. As an
 * ITestOutputHelper, the fixture forwards writes to the helper set by the current test.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit.Abstractions;

namespace MileZo.Testing.UnitTest
{
    /// <summary>
    /// Test Fixture
    /// </summary>
    public class GenericTestFixture : ITestOutputHelper, IDisposable
    {
        private readonly IServiceCollection _services;
        private ServiceProvider _serviceProvider;

        /// <summary>
        /// Configuration
        /// </summary>
        internal IConfigurationRoot Configuration { get; }

        internal Action<IServiceCollection> ConfigureServices { get; set; }

        /// <summary>
        /// Output helper of the test now running; the registered ITestOutputHelper writes to it.
        /// </summary>
        internal ITestOutputHelper TestOutputHelper { get; set; }

        public GenericTestFixture()
        {
            Configuration = new ConfigurationBuilder()
                .SetBasePath(Environment.CurrentDirectory)
                .AddJsonFile("appsettings.json", true, true)
                .Build();

            _services = new ServiceCollection();

            _services.AddSingleton<IConfiguration>(Configuration);

            _services.AddXunitLogging();

            _services.AddOptions();

            _services.AddSingleton(_ => _services);

            _services.AddSingleton(factory => Configuration);
        }

        /// <summary>
        /// Root service provider
        /// </summary>
        internal ServiceProvider RootServiceProvider
        {
            get
            {
                if (_serviceProvider == null)
                {
                    // Runs only once, before the build, because the provider is cached afterwards.
                    ConfigureServices?.Invoke(_services);

                    _serviceProvider = _services.BuildServiceProvider();
                }

                return _serviceProvider;
            }
        }

        void ITestOutputHelper.WriteLine(string message)
        {
            TestOutputHelper.WriteLine(message);
        }

        void ITestOutputHelper.WriteLine(string format, params object[] args)
        {
            TestOutputHelper.WriteLine(format, args);
        }

        public void Dispose()
        {
            // Disposes the provider only if it was built; disposal also disposes the disposable
            // services it created.
            _serviceProvider?.Dispose();
        }
    }

}
