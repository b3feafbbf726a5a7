using UnityEngine;
using IndieYP;

/// <summary>
/// Opens the bundled terms or privacy PDF through the PDF reader.
/// </summary>
public class OpenTermsPdf : MonoBehaviour
{
    private string streamingPdf = "";                               //Simple Reader location for the PDF that will be Streamed
    private string remotePdf = "http://gradcollege.okstate.edu/sites/default/files/PDF_linking.pdf"; //Simple Reader location for the PDF on the Internet - Disabled due to technical Issues

    // Use this for initialization
    void Start()
    {

    }
    public void loadTermPdf()
    {
        streamingPdf = PDFReader.AppDataPath + "/user_agreement.pdf";
        // The reader takes the document name without its extension.
        StartCoroutine(PDFReader.OpenDocLocal("user_agreement"));
    }
    public void loadPrivacyPdf()
    {
        streamingPdf = PDFReader.AppDataPath + "/privacy_policy.pdf";
        StartCoroutine(PDFReader.OpenDocLocal("privacy_policy"));
    }
}
