/*
 * Hands out loggers that all write to one xUnit test output helper, whatever category is asked
 * for. Adding providers is refused, and disposal has nothing to release.
 */
using Microsoft.Extensions.Logging;
using Xunit.Abstractions;

namespace MileZo.Testing.UnitTest
{
    /// <summary>
    /// Logger factory whose loggers write to the test output.
    /// </summary>
    public class XunitLoggerFactory : ILoggerFactory
    {
        private readonly ITestOutputHelper _outputHelper;

        public XunitLoggerFactory(ITestOutputHelper outputHelper)
        {
            _outputHelper = outputHelper;
        }

        public ILogger CreateLogger(string categoryName)
        {
            // The category name is ignored, so each call returns a new logger on the same output.
            return new XunitTestLogger(_outputHelper);
        }

        public void AddProvider(ILoggerProvider provider)
        {
            throw new NotSupportedException("XunitLoggerFactory writes only to the test output.");
        }

        public void Dispose()
        {
        }
    }
}
