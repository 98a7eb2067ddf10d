// Stand-in for the maker's service library (Torritix.Asimov.ServiceShell.Core): the service exceptions,
// the pool of service factories and the handler that runs a command on a service.
using System;
using System.Collections.Generic;
using Torritix.Asimov.FrameworkCore;
using Torritix.Asimov.Logger;
using Torritix.Asimov.WindowsManagement;

namespace Torritix.Asimov.ServiceShell.Core
{
    public class ServiceBusyException : Exception
    {
        public static bool IsServiceBusyException(Exception exception, out string message)
        {
            return ExceptionUtility.CheckExceptionType<ServiceBusyException>(exception, out message);
        }
    }

    public class ServiceBlockedException : Exception
    {
        public static bool IsExceptionServiceInit(Exception exception)
        {
            return ExceptionUtility.CheckExceptionType<ServiceBlockedException>(exception, out _);
        }
    }

    public static class ServiceFactoryPool
    {
        private static readonly Dictionary<string, Func<object>> _factories = new Dictionary<string, Func<object>>
        {
            { "WindowsManagement.Principal", () => new Win32_OperatingSystemService() }
        };

        public static Func<object> Get(string name)
        {
            return _factories[name];
        }
    }

    public class ServiceHandler<T>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceHandler<T>));
        private readonly Func<object> _factory;

        public ServiceHandler(Func<object> factory)
        {
            _factory = factory;
        }

        /// <summary>
        /// Tries the command up to the given number of times; a command that never succeeds is logged,
        /// not thrown.
        /// </summary>
        public void ExecuteCommand(Action<T> command, int attempts)
        {
            for (int attempt = 1; attempt <= attempts; attempt++)
            {
                try
                {
                    command((T)_factory());
                    return;
                }
                catch (Exception ex)
                {
                    _logger.Warn($"{typeof(T).Name} failed on attempt {attempt} of {attempts}: {ex.Message}");
                }
            }

            _logger.Error($"{typeof(T).Name} gave up after {attempts} attempts.");
        }
    }
}
