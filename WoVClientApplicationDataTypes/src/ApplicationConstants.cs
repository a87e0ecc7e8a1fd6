using System;

namespace WoVClientApplicationDataTypes
{
    /// <summary>
    /// This class holds constant values used by the application
    /// </summary>
    public static class ApplicationConstants
    {
        public static Guid AppGuid = new Guid("A32BC456-ADB1-49BD-AD52-5D7F49484360"); 
        public static string Acronym = "Echo";
        public static UInt32 DefaultLangCode = 0x409;
    }

}
