namespace Common
{
    /// <summary>
    /// One shared instance per type, made on first use.
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static T s_instance = default(T);

        public static T singleton
        {
            get
            {
                if (null == s_instance)
                {
                    s_instance = new T();
                }
                return s_instance;
            }
        }
    }
}
