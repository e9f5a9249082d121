// Placeholders for StringHelper members owned by the common area; deleted by the integrator.
public static class StringHelper
{
    public static string getValue(string content, string begin, string end) { throw new System.NotImplementedException(); }
    public static bool isNumeric(string s) { throw new System.NotImplementedException(); }
    public static bool notEmpty(string s, string def) { throw new System.NotImplementedException(); }
}
