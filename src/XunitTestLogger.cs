using Microsoft.Extensions.Logging;
using Xunit.Abstractions;

namespace MileZo.Testing.UnitTest
{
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
