/*
 * Each test builds its own operation folder with a JSON configuration, calls Service1, and then
 * checks the returned strings and the files left behind. GetData is expected to write a PDF and a
 * JPEG of its first page under Arquivos, and to reject names that point outside their folders with
 * an ArgumentException before writing anything.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace GeraDocumentoDiarioOficial.Tests
{
    public class Service1Tests
    {
        /// <summary>
        /// Makes Web\&lt;id&gt;\Configuracao and Arquivos where Service1 looks for them, with
        /// doc.json inside, and returns the operation folder.
        /// </summary>
        static string CriaOperacao(string idOperacao, string json)
        {
            string pastaOperacao = Path.GetFullPath(AppContext.BaseDirectory + @"Web\" + idOperacao);
            Directory.CreateDirectory(Path.Combine(pastaOperacao, "Arquivos"));
            Directory.CreateDirectory(Path.Combine(pastaOperacao, "Configuracao"));
            File.WriteAllText(Path.Combine(pastaOperacao, "Configuracao", "doc.json"), json);
            return pastaOperacao;
        }

        [Theory]
        [InlineData("Saida.PDF", "Saida.Jpeg")]
        [InlineData(@"pdfs\saida.pdf", @"pdfs\saida.Jpeg")]
        public void GetDataGeraPdfEJpegDaPrimeiraPagina(string strArquivoRetorno, string arquivoJpeg)
        {
            // A new GUID in "N" form gives every run its own folder, so runs never see each
            // other's files.
            string idOperacao = Guid.NewGuid().ToString("N");
            string pasta = CriaOperacao(idOperacao, "{\"titulo\":\"Diário Oficial\",\"paginas\":[\"Decreto nº 1\",\"Portaria nº 2\"]}");
            // Gives the second case's pdfs\ subfolder an existing place to be written into.
            Directory.CreateDirectory(Path.Combine(pasta, "Arquivos", "pdfs"));

            var retorno = new Service1().GetData(idOperacao, "doc.json", strArquivoRetorno);

            // Two entries in "paginas" give Criar's message for 2 pages, followed by the page
            // count as its own element.
            Assert.Equal(new[] { "Operação " + idOperacao + ": 2 página(s) gerada(s)", "2" }, retorno);
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(pasta, "Arquivos", strArquivoRetorno)));
            using (var arquivo = File.OpenRead(Path.Combine(pasta, "Arquivos", arquivoJpeg)))
            using (var jpeg = Image.FromStream(arquivo))
            {
                Assert.Equal(ImageFormat.Jpeg, jpeg.RawFormat);
                // The JPEG must be 75 by 75 pixels, even though the A4 page is not square.
                Assert.Equal(new Size(75, 75), jpeg.Size);
            }
        }

        /// <summary>
        /// The first case escapes Configuracao through the JSON name, and the second escapes
        /// Arquivos through the output name.
        /// </summary>
        [Theory]
        [InlineData(@"..\..\x.json", "saida.pdf")]
        [InlineData("doc.json", @"..\Arquivos2\saida.pdf")]
        public void GetDataRecusaNomeForaDaPasta(string strArquivoJson, string strArquivoRetorno)
        {
            string idOperacao = Guid.NewGuid().ToString("N");
            string pasta = CriaOperacao(idOperacao, "{\"paginas\":[\"x\"]}");

            Assert.Throws<ArgumentException>(() => new Service1().GetData(idOperacao, strArquivoJson, strArquivoRetorno));
            // Only doc.json may remain, so the rejection must happen before any PDF or JPEG is
            // written.
            Assert.Single(Directory.GetFiles(pasta, "*", SearchOption.AllDirectories));
        }

        [Fact]
        public void GetDataUsingDataContractAcrescentaSuffixSoComBoolValue()
        {
            var service = new Service1();

            // The suffix is added only when BoolValue is true.
            Assert.Equal("aSuffix", service.GetDataUsingDataContract(new CompositeType { BoolValue = true, StrArquivoJson = "a" }).StrArquivoJson);
            Assert.Equal("a", service.GetDataUsingDataContract(new CompositeType { BoolValue = false, StrArquivoJson = "a" }).StrArquivoJson);
            Assert.Throws<ArgumentNullException>(() => service.GetDataUsingDataContract(null));
        }
    }
}
