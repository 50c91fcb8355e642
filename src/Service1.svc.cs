using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;

namespace GeraDocumentoDiarioOficial
{
    // OBSERVAÇÃO: você pode usar o comando "Renomear" no menu "Refatorar" para alterar o nome de classe "Service1" no código, svc e arquivo de configuração ao mesmo tempo.
    // Selecione Service1.svc ou Service1.svc.cs no Gerenciador de Soluções e inicie a refatoração
    public class Service1 : IService1
    {
        /// <summary>
        /// Returns two entries in fixed order: the build result from Criar, then the PDF page count
        /// as text. Any failure in path checks, building or rendering throws instead of returning.
        /// </summary>
        public List<string> GetData(string idOperacao , string strArquivoJson, string strArquivoRetorno)
        {
            string sRetorno = "";
            string sImagens = "";

            List<string> lsRetorno = new List<string>();
            
            // idOperacao is a string, so ToString adds nothing; a null id fails here. Every file
            // path is forced to stay under its own subfolder of the operation folder.
            string pastaOperacao = CaminhoDentroDe(AppContext.BaseDirectory + @"Web\", idOperacao.ToString());
            string arquivoJson = CaminhoDentroDe(Path.Combine(pastaOperacao, "Configuracao"), strArquivoJson);
            string arquivoRetorno = CaminhoDentroDe(Path.Combine(pastaOperacao, "Arquivos"), strArquivoRetorno);

            GeraDLL2.Gerador Geradll = new GeraDLL2.Gerador();

            // Criar must have written the PDF to arquivoRetorno before GeraImagem opens it.
            sRetorno = Geradll.Criar(idOperacao, arquivoJson, arquivoRetorno);

            sImagens = GeraImagem(arquivoRetorno);

            lsRetorno.Add(sRetorno);
            lsRetorno.Add(sImagens);

            return lsRetorno;
        }

        /// <summary>
        /// Resolves nome under pastaBase and throws if the result leaves it, so "..\" segments or
        /// rooted names are rejected. Null nome resolves to the base folder itself.
        /// </summary>
        private static string CaminhoDentroDe(string pastaBase, string nome)
        {
            string baseCompleta = Path.GetFullPath(pastaBase);
            // The trailing separator stops a sibling such as "Arquivos2" from passing the prefix
            // test against "Arquivos".
            if (!baseCompleta.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseCompleta += Path.DirectorySeparatorChar;
            }
            string caminho = Path.GetFullPath(Path.Combine(baseCompleta, nome ?? ""));
            // Case is ignored because Windows paths are case-insensitive.
            if (!caminho.StartsWith(baseCompleta, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Caminho fora da pasta permitida: " + nome);
            }
            return caminho;
        }

        /// <summary>
        /// Returns the page count as text, and "0" is returned only if the document has no pages.
        /// Only page 0 is rendered, as a 75x75 JPEG.
        /// </summary>
        public string GeraImagem(string arquivoretorno)
        {
            string retorno = "0";

            using (var document = PdfiumViewer.PdfDocument.Load(arquivoretorno))
            {//converte pdf em imagem debug /producação
                int count = document.PageCount;
                retorno = count.ToString();
                for (int i = 0; i < count; i++)
                {
                    int width = 75;
                    int height = 75;

                    if (i == 0) //somente a primeira pagina
                    {
                        using (var image = document.Render(i, width, height, PdfiumViewer.PdfRenderFlags.CorrectFromDpi))
                        {
                            ImageCodecInfo jpgEncoder = ImageCodecInfo.GetImageEncoders()
                                .First(c => c.FormatID == ImageFormat.Jpeg.Guid);

                            // Create an Encoder object based on the GUID

                            // for the Quality parameter category.
                            var myEncoder = System.Drawing.Imaging.Encoder.Quality;

                            // Create an EncoderParameters object.
                            // An EncoderParameters object has an array of EncoderParameter
                            // objects. In this case, there is only one
                            // EncoderParameter object in the array.
                            var myEncoderParameters = new EncoderParameters(1);

                            var myEncoderParameter = new EncoderParameter(myEncoder, 100L);//regula qualidade da imagem em 100%
                            myEncoderParameters.Param[0] = myEncoderParameter;

                            // Only the extension becomes "Jpeg", so the JPEG lies beside the PDF
                            // whatever the case of ".pdf" or the folder names.
                            string nomedoarquivo = Path.ChangeExtension(arquivoretorno, "Jpeg");
                            image.Save(nomedoarquivo, jpgEncoder, myEncoderParameters);

                        }
                    }
                    
                }
            }

            return retorno;
        }
        /// <summary>
        /// Sample echo call: the caller's object comes back, with "Suffix" added to StrArquivoJson
        /// when BoolValue is true.
        /// </summary>
        public CompositeType GetDataUsingDataContract(CompositeType composite)
        {
            if (composite == null)
            {
                throw new ArgumentNullException("composite");
            }
            if (composite.BoolValue)
            {
                composite.StrArquivoJson += "Suffix";
            }
            return composite;
        }
    }
}
