/*
 * Exception type derived from ApplicationException that only passes its message to the base class.
 */
using System;

namespace TorraLix.Qb
{
    public class QbInvalidQuery : ApplicationException
    {
        public QbInvalidQuery(string message)
            : base(message)
        {
           
        }
    }
}
