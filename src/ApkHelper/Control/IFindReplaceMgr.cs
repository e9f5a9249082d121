/*
 * Holds find-and-replace settings, the search text and its replacement, plus the editors to search
 * and the current one.
 */
namespace ApkHelper.Control
{
    using System.Collections;

    public interface IFindReplaceMgr
    {
        /// <summary>
        /// Takes an editor object of any type and returns it as IEditor.
        /// </summary>
        IEditor ConvertEditor(object o);

        string ReplacementText { get; set; }

        object CurrentEditor { get; set; }

        bool UseWildcards { get; set; }

        bool CaseSensitive { get; set; }

        bool WholeWord { get; set; }

        bool UseRegEx { get; set; }

        IEnumerable Editors { get; set; }

        FindReplaceMgr.SearchScope SearchIn { get; set; }

        bool SearchUp { get; set; }
        string TextToFind { get; set; }
    }
}
