using System;

namespace WoVClientApplication.Helpers
{
    public static class GuidCreator
    {
        public static Guid AssignGuid(int portNumer)
        {
            Console.WriteLine(string.Format("A32BC456-ADB1-49BD-AD52-5D7F4948{0}", portNumer.ToString("0000")));
            return new Guid(string.Format("A32BC456-ADB1-49BD-AD52-5D7F4948{0}", portNumer.ToString("0000")));
        }

        public static Guid AssignGuid(string guid)
        {
            Console.WriteLine(guid);
            return new Guid(guid);
        }
    }
}
