// Part of the Unity engine stand-in: failed assertions are logged, as in Unity (raiseExceptions false).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static bool raiseExceptions { get; set; }
		static void Fail(string message, string userMessage)
		{
			var text = "Assertion failed. " + message + (string.IsNullOrEmpty(userMessage) ? "" : "\n" + userMessage);
			if (raiseExceptions) throw new AssertionException(text, userMessage);
			Debug.LogAssertion(text);
		}
		/// <summary>
		/// These checks always run here; Unity makes them conditional on UNITY_ASSERTIONS, so
		/// builds without that symbol drop them.
		/// </summary>
		public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
		public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
		public static void IsNull(object value, string message = null) { if (!(value == null || value is Object o && o == null)) Fail("Value was not Null", message); }
		public static void IsNotNull(object value, string message = null) { if (value == null || value is Object o && o == null) Fail("Value was Null", message); }
		public static void AreEqual<T>(T expected, T actual, string message = null) { if (!Equals(expected, actual)) Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message); }
		public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (Equals(expected, actual)) Fail("Values are equal.\nExpected: " + expected + " != " + actual, message); }
	}
	public class AssertionException : UnityException
	{
		public AssertionException(string message, string userMessage) : base(message) { }
	}
}
