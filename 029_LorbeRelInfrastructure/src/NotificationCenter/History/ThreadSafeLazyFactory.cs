/*
 * Builds the value by calling the supplied factory on the first read of Value, then returns that
 * same instance on later reads.
 */
using System;

namespace LorbeRel.Infrastructure.NotificationCenter.History
{
    public class ThreadSafeLazyFactory<T> where T : class
    {
        private readonly Func<T> _valueFactory;

        private T _instance;
        private readonly object _locker = new object();

        public ThreadSafeLazyFactory(Func<T> valueFactory) 
            => (_valueFactory, _instance) = (valueFactory, null);

        public T Value
        {
            get
            {
                lock (_locker)
                {
                    // The lock lets only one reader call the factory; a null result leaves the
                    // field null, so the next read calls it again.
                    _instance ??= _valueFactory();
                    return _instance;
                }
            }
        }
    }
}
