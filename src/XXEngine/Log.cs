/*
 * Forwards each message unchanged to the method of the same name on the global Log class.
 */
namespace XXEngine
{
    public static class Log
    {
        public static void Debug(object msg)
        {
            global::Log.Debug(msg);
        }

        public static void Info(object msg)
        {
            global::Log.Info(msg);
        }

        public static void Critical(object msg)
        {
            global::Log.Critical(msg);
        }
    }
}
