/*
 * Gives xUnit test classes one shared fixture per class and services from its root provider. The
 * constructor points the fixture at the current test's output helper and sets the fixture's
 * ConfigureServices callback, which registers the fixture as ITestOutputHelper and raises
 * OnConfigureServices. The fixture runs that callback only when it first builds its provider, so
 * OnConfigureServices handlers count only if attached before the first service lookup.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Xunit.Abstractions;

namespace MileZo.Testing.UnitTest
{
    public abstract class GenericTestBase : IClassFixture<GenericTestFixture>
    {
        protected GenericTestFixture TestFixture { get; }

        protected ITestOutputHelper TestOutputHelper { get; }

        protected IConfiguration Configuration => TestFixture.Configuration;

        protected IServiceProvider ServiceProvider => TestFixture.RootServiceProvider;

        protected event Action<IServiceCollection> OnConfigureServices;

        protected GenericTestBase(GenericTestFixture unitTestFixture, ITestOutputHelper testOutputHelper)
        {
            TestFixture = unitTestFixture;
            TestOutputHelper = testOutputHelper;
            // Set again for each test instance so that forwarded output reaches the test now
            // running.
            unitTestFixture.TestOutputHelper = testOutputHelper;

            unitTestFixture.ConfigureServices = (services) =>
            {
                // The fixture forwards to the output helper of whichever test is running.
                services.AddSingleton<ITestOutputHelper>(unitTestFixture);

                OnConfigureServices?.Invoke(services);
            };
        }

        protected void WriteLine(string message)
        {
            TestOutputHelper.WriteLine(message);
        }

        protected T GetService<T>()
        {
            return GetRequiredService<T>();
        }


        protected T GetRequiredService<T>()
        {
            // Resolves from a new scope of the root provider, so scoped services are created anew
            // on each call.
            var scope = ServiceProvider.CreateScope();

            return scope.ServiceProvider.GetRequiredService<T>();
        }

        protected T TryGetService<T>()
        {
            var scope = ServiceProvider.CreateScope();

            // Builds T from its public constructors using services from the scope, so T itself
            // need not be registered.
            return scope.ServiceProvider.TryGetService<T>();
        }

        protected void ScopedServiceProvider(Action<IServiceProvider> serviceAction)
        {
            using var scope = ServiceProvider.CreateScope();

            serviceAction.Invoke(scope.ServiceProvider);
        }

        protected async Task ScopedServiceProvider(Func<IServiceProvider, Task> serviceAction)
        {
            using var scope = ServiceProvider.CreateScope();

            await serviceAction.Invoke(scope.ServiceProvider);
        }
    }
}
