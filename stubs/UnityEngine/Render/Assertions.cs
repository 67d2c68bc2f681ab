// Stand-in for UnityEngine.Assertions: Assert.
namespace UnityEngine.Assertions
{
    /// <summary>A failed assertion is logged as an error, as Unity does while raiseExceptions is off.</summary>
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition) Debug.LogError("Assertion failed. Value was False" + (message != null ? "\n" + message : ""));
        }

        public static void IsNotNull(object value, string message = null)
        {
            bool isNull = value == null || (value is Object o && o == null);
            if (isNull) Debug.LogError("Assertion failed. Value was Null" + (message != null ? "\n" + message : ""));
        }
    }
}
