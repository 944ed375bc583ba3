/*
 * Creates the value on the first read of Value and caches it. A lock makes concurrent readers run
 * the factory one at a time and share the result. Unlike Lazy<T>, a factory that throws or returns
 * null leaves nothing cached, so the next read calls the factory again.
 */
using System;

namespace ThreatProtectionService.Infrastructure.FileActivity
{
    public class ExceptionlessLazyImplementation<T> where T : class
    {
        private readonly Func<T> _valueFactory;
        private T _instance;
        private readonly object _locker = new object();

        public ExceptionlessLazyImplementation(Func<T> valueFactory)
        {
            _valueFactory = valueFactory;
            _instance = null;
        }

        public T Value
        {
            get
            {
                lock (_locker)
                {
                    if (_instance == null)
                    {
                        _instance = _valueFactory();
                    }

                    return _instance;
                }
            }
        }
    }
}
