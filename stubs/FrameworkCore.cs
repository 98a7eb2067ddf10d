// Stand-in for the maker's framework library (Torritix.Asimov.FrameworkCore): the exception helper.
using System;

namespace Torritix.Asimov.FrameworkCore
{
    public static class ExceptionUtility
    {
        /// <summary>
        /// Looks through the exception and its inner exceptions for a T; hands back its message when
        /// one is found, else the outer message.
        /// </summary>
        public static bool CheckExceptionType<T>(Exception exception, out string message) where T : Exception
        {
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is T)
                {
                    message = current.Message;
                    return true;
                }
            }

            message = exception?.Message;
            return false;
        }
    }
}
