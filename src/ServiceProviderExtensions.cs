/*
 * Creates an object of a given type by trying each of its public constructors in turn and filling
 * every parameter from a service provider. The first constructor whose parameters all resolve is
 * used. Failures are collected and, by default, thrown together.
 */
using System.Collections.Concurrent;

namespace MileZo.Testing.UnitTest
{
    /// <summary>
    /// service provider helper
    /// </summary>
    internal static class ServiceProviderExtensions
    {
        public static object TryGetService(this IServiceProvider serviceProvider, Type type, bool throwExceptionIfReturnNull = true)
        {
            // Only public instance constructors are returned, so a type without any goes straight
            // to the throw or the null return.
            var constructors = type.GetConstructors();

            var exceptionStack = new List<Exception>();

            foreach (var constructor in constructors)
            {

                try
                {
                    var parameters = constructor.GetParameters();

                    var injectParamValues = new List<object>();

                    foreach (var parameter in parameters)
                    {
                        var service = serviceProvider.GetService(parameter.ParameterType);

                        if (service == null)
                        {
                            // Thrown inside the try, so it is caught and recorded and the next
                            // constructor is tried.
                            throw new Exception($"Can't reslove Type {parameter.ParameterType} when Create {type.FullName} object");
                        }

                        injectParamValues.Add(service);
                    }

                    return Activator.CreateInstance(type, injectParamValues.ToArray());
                }
                catch (Exception ex)
                {
                    exceptionStack.Add(ex);
                }
            }

            if (throwExceptionIfReturnNull)
            {
                throw new AggregateException("Try Create Service " + type.FullName + " fail, More info refer to InnerException", exceptionStack);
            }

            return null;
        }

        public static T TryGetService<T>(this IServiceProvider serviceProvider)
        {
            // Always asks for the exception, so the cast never receives null.
            return (T)TryGetService(serviceProvider, typeof(T), true);
        }
    }
}
