/*
 * Lazily creates one shared instance of T on first access. Double-checked locking ensures
 * concurrent first reads build it only once. T needs a public parameterless constructor.
 */
namespace ValneVio
{
    public class Singleton<T> where T : class, new()
    {
        //线程要用的锁
        private static readonly object lockObj = new object();
        //静态的实例
        private static T instance = default(T);

        //单例
        public static T Instance
        {
            get
            {
                //占位判断防止多个线程挤入
                if (instance == null)
                {
                    //线程锁，括号中放锁对象
                    lock (lockObj)
                    {
                        //二次判断，防止多个线程挤入加锁的区域后再次创建
                        if (instance == null)
                        {
                            instance = new T();
                        }
                    }
                }
                // The instance is never reset, so later reads return the same object.
                return instance;
            }
        }
    }
}
