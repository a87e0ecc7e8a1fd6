using System;

namespace WoVClientApplication.Helpers
{
    public static class GuidCreator
    {
        public static Guid AssignGuid(int portNumer)
        {
            // 4948 and the port as a sum (49488750 for port 8750), so that a port of five digits
            // still leaves twelve in the last group.
            Console.WriteLine(string.Format("A32BC456-ADB1-49BD-AD52-5D7F{0}", 49480000 + portNumer));
            return new Guid(string.Format("A32BC456-ADB1-49BD-AD52-5D7F{0}", 49480000 + portNumer));
        }

        public static Guid AssignGuid(string guid)
        {
            Console.WriteLine(guid);
            return new Guid(guid);
        }
    }
}
