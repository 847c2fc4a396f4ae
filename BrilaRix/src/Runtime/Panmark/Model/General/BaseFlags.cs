/*
 * Number base codes that run from binary, 0, up to alphanumeric, 4.
 */
namespace BrilaRix.Runtime.Panmark.Model.General
{
    public enum BaseFlags
    {
        BASE_BINARY = 0,
        BASE_OCTAL = 1,
        BASE_DECIMAL = 2,
        BASE_HEXADECIMAL = 3,
        BASE_ALPHANUMERIC = 4
    }
}
