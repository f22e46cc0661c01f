/*
 * Checks that loggers taken from the test base's container write to the xUnit output: a typed
 * ILogger<T> injected into Worker, an ILoggerFactory resolved directly, and two facts in one class
 * that each log their own message. Assertions read the captured text from the output helper and
 * expect a "Level: message" form, with any exception text included.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MileZo.Testing.UnitTest;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace MileZo.Testing.UnitTest.Tests
{
    /// <summary>
    /// Worker only exposes the ILogger&lt;Worker&gt; that the container injects, so tests can log
    /// through a typed logger.
    /// </summary>
    public class Worker
    {
        public Worker(ILogger<Worker> logger)
        {
            Logger = logger;
        }

        public ILogger<Worker> Logger { get; }
    }

    public class LoggerTests : GenericTestBase
    {
        public LoggerTests(GenericTestFixture fixture, ITestOutputHelper output) : base(fixture, output)
        {
            OnConfigureServices += services => services.AddTransient<Worker>();
        }

        [Fact]
        public void LoggerOfTWritesLevelMessageAndExceptionToTheOutput()
        {
            // The {Id} placeholder is filled with 7, giving "failed 7", and the exception's "boom"
            // message must appear as well.
            GetService<Worker>().Logger.LogError(new Exception("boom"), "failed {Id}", 7);

            var output = ((TestOutputHelper)TestOutputHelper).Output;
            Assert.Contains("Error: failed 7", output);
            Assert.Contains("boom", output);
        }
    }

    public class LoggerFactoryTests : GenericTestBase
    {
        public LoggerFactoryTests(GenericTestFixture fixture, ITestOutputHelper output) : base(fixture, output)
        {
        }

        [Fact]
        public void LoggerFactoryWritesToTheOutputAndRefusesProviders()
        {
            var factory = GetService<ILoggerFactory>();
            factory.CreateLogger("Sample").LogWarning("careful");

            Assert.Contains("Warning: careful", ((TestOutputHelper)TestOutputHelper).Output);
            // The resolved factory must refuse any provider, even a null one.
            Assert.Throws<NotSupportedException>(() => factory.AddProvider(null));
        }
    }

    /// <summary>
    /// Each fact logs a different message and checks that it reaches its own test's output.
    /// </summary>
    public class SharedProviderLoggingTests : GenericTestBase
    {
        public SharedProviderLoggingTests(GenericTestFixture fixture, ITestOutputHelper output) : base(fixture, output)
        {
            OnConfigureServices += services => services.AddTransient<Worker>();
        }

        [Fact]
        public void FirstTestLogs()
        {
            GetService<Worker>().Logger.LogInformation("first");

            Assert.Contains("Information: first", ((TestOutputHelper)TestOutputHelper).Output);
        }

        [Fact]
        public void SecondTestLogs()
        {
            GetService<Worker>().Logger.LogInformation("second");

            Assert.Contains("Information: second", ((TestOutputHelper)TestOutputHelper).Output);
        }
    }
}
