/*
 * Exercises the GenericTestBase helpers through xUnit facts: reading configuration, resolving
 * services in a new scope per call, building unregistered types from their constructors,
 * single-scope callbacks in sync and async form, and writing to the test output. The constructor
 * adds a scoped Counter registration through OnConfigureServices, and the small classes above
 * serve as resolution targets.
 */
using Microsoft.Extensions.DependencyInjection;
using MileZo.Testing.UnitTest;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace MileZo.Testing.UnitTest.Tests
{
    public class Counter
    {
    }

    public class Unregistered
    {
    }

    /// <summary>
    /// Of its two constructors, only the one taking the registered Counter can be satisfied.
    /// </summary>
    public class Consumer
    {
        public Consumer(Unregistered unregistered)
        {
        }

        public Consumer(Counter counter)
        {
        }
    }

    /// <summary>
    /// Both constructors need Unregistered, so neither can be satisfied.
    /// </summary>
    public class Unbuildable
    {
        public Unbuildable(Unregistered unregistered)
        {
        }

        public Unbuildable(Counter counter, Unregistered unregistered)
        {
        }
    }

    public class GenericTestBaseTests : GenericTestBase
    {
        public GenericTestBaseTests(GenericTestFixture fixture, ITestOutputHelper output) : base(fixture, output)
        {
            OnConfigureServices += services => services.AddScoped<Counter>();
        }

        [Fact]
        public void ReadsAppSettings()
        {
            Assert.Equal("from appsettings", Configuration["Sample:Name"]);
        }

        [Fact]
        public void ResolvesRegisteredServicesInANewScopePerCall()
        {
            // Counter is scoped, so two distinct instances show that each GetService call resolves
            // in its own scope.
            Assert.NotSame(GetService<Counter>(), GetService<Counter>());
            Assert.Throws<InvalidOperationException>(() => GetRequiredService<Unregistered>());
        }

        [Fact]
        public void TryGetServiceBuildsFromTheFirstResolvableConstructor()
        {
            Assert.NotNull(TryGetService<Consumer>());

            var error = Assert.Throws<AggregateException>(() => TryGetService<Unbuildable>());
            // The test expects one inner exception for each Unbuildable constructor that failed.
            Assert.Equal(2, error.InnerExceptions.Count);
        }

        [Fact]
        public async Task ScopedServiceProviderHandsOneScope()
        {
            ScopedServiceProvider(provider => Assert.Same(provider.GetService<Counter>(), provider.GetService<Counter>()));

            await ScopedServiceProvider(provider =>
            {
                Assert.Same(provider.GetService<Counter>(), provider.GetService<Counter>());
                return Task.CompletedTask;
            });
        }

        [Fact]
        public void WriteLineReachesTheTestOutput()
        {
            WriteLine("hello output");

            // The cast expects the injected helper to be xUnit's TestOutputHelper, whose Output
            // holds the text written so far.
            Assert.Contains("hello output", ((TestOutputHelper)TestOutputHelper).Output);
        }
    }
}
