/*
 * Enrollment progress: not started is 0, started is 1 and successful is 2.
 */
using System;

namespace WoVClientApplication.Helpers
{
    [Flags]
    public enum EnrollmentStatus
    {
        NotStarted = 0x0,
        Started = 0x1,
        Successful = 0x2
    }
}
