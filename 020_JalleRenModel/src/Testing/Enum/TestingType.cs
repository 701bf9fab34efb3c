/*
 * Distinguishes a complex test from a single test.
 */
namespace JalleRen.Model.Testing.Enum
{
    public enum TestingType
    {
        ComplexTesting,

        SingleTesting
    }
}
