// Stand-in for PDFReader (IndieYP, device PDF viewer): logs the request and records the document.
using System.Collections;
using UnityEngine;

namespace IndieYP
{
    public static class PDFReader
    {
        public static string AppDataPath
        {
            get { return Application.dataPath; }
        }

        /// <summary>The last document asked for, by name without extension.</summary>
        public static string LastOpenedDocument { get; private set; }

        public static IEnumerator OpenDocLocal(string name)
        {
            Debug.Log("PDFReader open: " + name);
            LastOpenedDocument = name;
            yield break;
        }
    }
}
