using Microsoft.Extensions.Logging;
using Xunit.Abstractions;

namespace MileZo.Testing.UnitTest
{
    /// <summary>
    /// Writes each enabled log entry as one line to the test output.
    /// </summary>
    public class XunitTestLogger : ILogger
    {
        private readonly ITestOutputHelper _outputHelper;

        public XunitTestLogger(ITestOutputHelper outputHelper)
        {
            _outputHelper = outputHelper;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
            {
                return;
            }

            var message = $"{logLevel}: {formatter(state, exception)}";

            if (exception != null)
            {
                message += Environment.NewLine + exception;
            }

            try
            {
                _outputHelper.WriteLine(message);
            }
            catch (InvalidOperationException)
            {
                // The helper refuses once its test has ended, as when a singleton logs while the
                // fixture disposes the provider; the line is dropped rather than failing the run.
            }
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return logLevel != LogLevel.None;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }
    }

    /// <summary>
    /// Only adds the generic ILogger&lt;T&gt; interface; all logging behaviour comes from the base
    /// class.
    /// </summary>
    public class XunitTestLogger<T> : XunitTestLogger, ILogger<T>
    {
        public XunitTestLogger(ITestOutputHelper outputHelper) : base(outputHelper)
        {
        }
    }
}
