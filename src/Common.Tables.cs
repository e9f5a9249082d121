using System.Collections;

public partial class Common
{
    /// <summary>Language folder (values-xx) to its name, filled by getLaunguages.</summary>
    public static Hashtable hsLaunguage = new Hashtable();

    /// <summary>Language name to the translation service's code, filled by getLaunguagesBaidu.</summary>
    public static Hashtable hsLaunguageBaidu = new Hashtable();

    /// <summary>Android permission to its description, filled by getUsesPermission.</summary>
    public static Hashtable hsUsesPermission = new Hashtable();
}
