// Stand-in for PdfiumViewer, which NuGet does not serve: the members that Service1 calls, handed on
// to the native PDFium of bblanchon.PDFium.Linux (Stubs.dll.config maps "pdfium" to it).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace PdfiumViewer
{
    /// <summary>
    /// The page is always drawn at the asked width and height in pixels, so no flag changes it.
    /// </summary>
    public enum PdfRenderFlags
    {
        CorrectFromDpi
    }

    public class PdfDocument : IDisposable
    {
        IntPtr documento;

        static PdfDocument()
        {
            FPDF_InitLibrary();
        }

        PdfDocument(IntPtr documento)
        {
            this.documento = documento;
        }

        public static PdfDocument Load(string arquivo)
        {
            IntPtr documento = FPDF_LoadDocument(arquivo, null);
            if (documento == IntPtr.Zero)
            {
                // This stub throws IOException here, whereas PdfiumViewer reports a failed load
                // with its own PdfException.
                throw new IOException("PDFium não abriu " + arquivo + " (erro " + FPDF_GetLastError() + ")");
            }
            return new PdfDocument(documento);
        }

        public int PageCount
        {
            get { return FPDF_GetPageCount(documento); }
        }

        /// <summary>
        /// Draws the page on white into a new Bitmap of width by height pixels.
        /// </summary>
        public Image Render(int page, int width, int height, PdfRenderFlags flags)
        {
            var imagem = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData dados = imagem.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, imagem.PixelFormat);
            IntPtr pagina = FPDF_LoadPage(documento, page);
            IntPtr bitmap = FPDFBitmap_CreateEx(width, height, 4, dados.Scan0, dados.Stride);
            try
            {
                FPDFBitmap_FillRect(bitmap, 0, 0, width, height, 0xFFFFFFFF);
                // The stub ignores the flags argument and passes 0 to PDFium, whereas PdfiumViewer
                // uses flags such as CorrectFromDpi when it renders.
                FPDF_RenderPageBitmap(bitmap, pagina, 0, 0, width, height, 0, 0);
            }
            finally
            {
                FPDFBitmap_Destroy(bitmap);
                FPDF_ClosePage(pagina);
                imagem.UnlockBits(dados);
            }
            return imagem;
        }

        public void Dispose()
        {
            if (documento != IntPtr.Zero)
            {
                FPDF_CloseDocument(documento);
                documento = IntPtr.Zero;
            }
        }

        [DllImport("pdfium")]
        static extern void FPDF_InitLibrary();

        [DllImport("pdfium")]
        static extern IntPtr FPDF_LoadDocument([MarshalAs(UnmanagedType.LPUTF8Str)] string arquivo, string senha);

        [DllImport("pdfium")]
        static extern uint FPDF_GetLastError();

        [DllImport("pdfium")]
        static extern int FPDF_GetPageCount(IntPtr documento);

        [DllImport("pdfium")]
        static extern IntPtr FPDF_LoadPage(IntPtr documento, int pagina);

        [DllImport("pdfium")]
        static extern IntPtr FPDFBitmap_CreateEx(int largura, int altura, int formato, IntPtr pixels, int passo);

        [DllImport("pdfium")]
        static extern void FPDFBitmap_FillRect(IntPtr bitmap, int esquerda, int topo, int largura, int altura, uint cor);

        [DllImport("pdfium")]
        static extern void FPDF_RenderPageBitmap(IntPtr bitmap, IntPtr pagina, int x, int y, int largura, int altura, int rotacao, int flags);

        [DllImport("pdfium")]
        static extern void FPDFBitmap_Destroy(IntPtr bitmap);

        [DllImport("pdfium")]
        static extern void FPDF_ClosePage(IntPtr pagina);

        [DllImport("pdfium")]
        static extern void FPDF_CloseDocument(IntPtr documento);
    }
}
