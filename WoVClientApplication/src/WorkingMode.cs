/*
 * Selects the factory's option set; Advanced matches none of its branches.
 */
namespace WoVClientApplication
{
    public enum WorkingMode
    {
        Default = 0,
        Advanced = 1,
        WovStream = 2,
        MultiPa = 3,
        Enrollment = 4
    }
}
