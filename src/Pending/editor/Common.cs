// Placeholders (editor area): members of Common owned by other areas, deleted when their code lands.
public partial class Common
{
    /// <summary>Owned by packaging.</summary>
    public static bool isDirty;

    /// <summary>Owned by account.</summary>
    public static bool IsCommentPrompt() { throw new System.NotImplementedException(); }

    /// <summary>Owned by plugins.</summary>
    public static int localsCount;

    /// <summary>Owned by plugins.</summary>
    public static string LocalVarName;

    /// <summary>Owned by plugins.</summary>
    public static void SetResCreated(string projectDir, bool created, bool isCode) { throw new System.NotImplementedException(); }

    /// <summary>In Common.4.cs (common takes it into the build).</summary>
    public static string getResSearchKey(string type, string tagName) { throw new System.NotImplementedException(); }
}
