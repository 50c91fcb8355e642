// Stand-in for GeraDLL2, the maker's document builder, which is not to be had here: it writes a
// plain PDF from the JSON configuration so that Service1 runs end to end.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace GeraDLL2
{
    [DataContract]
    class Configuracao
    {
        [DataMember(Name = "titulo")]
        public string Titulo { get; set; }

        [DataMember(Name = "paginas")]
        public List<string> Paginas { get; set; }
    }

    public class Gerador
    {
        /// <summary>
        /// Reads {"titulo": ..., "paginas": [...]} from arquivoJson and writes to arquivoRetorno a
        /// PDF with one A4 page per entry: the title at the top, then the entry's text, a line per
        /// "\n", in Helvetica with WinAnsiEncoding. Returns the id and the number of pages written.
        /// </summary>
        public string Criar(string idOperacao, string arquivoJson, string arquivoRetorno)
        {
            Configuracao configuracao;
            using (var json = File.OpenRead(arquivoJson))
            {
                configuracao = (Configuracao)new DataContractJsonSerializer(typeof(Configuracao)).ReadObject(json);
            }
            List<string> paginas = configuracao.Paginas ?? new List<string>();

            // WinAnsiEncoding is one byte a character, so a position in the text is one in the file.
            var pdf = new StringBuilder("%PDF-1.4\n");
            var posicoes = new List<int>();
            var kids = new StringBuilder();
            for (int i = 0; i < paginas.Count; i++)
            {
                kids.Append(4 + 2 * i).Append(" 0 R ");
            }

            EscreveObjeto(pdf, posicoes, "<< /Type /Catalog /Pages 2 0 R >>");
            EscreveObjeto(pdf, posicoes, "<< /Type /Pages /Kids [" + kids + "] /Count " + paginas.Count + " >>");
            EscreveObjeto(pdf, posicoes, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            foreach (string pagina in paginas)
            {
                var texto = new StringBuilder("BT /F1 16 Tf 50 790 Td 20 TL (" + Escapa(configuracao.Titulo) + ") Tj /F1 12 Tf");
                foreach (string linha in (pagina ?? "").Split('\n'))
                {
                    texto.Append(" T* (" + Escapa(linha.TrimEnd('\r')) + ") Tj");
                }
                texto.Append(" ET");
                EscreveObjeto(pdf, posicoes, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (posicoes.Count + 2) + " 0 R >>");
                EscreveObjeto(pdf, posicoes, "<< /Length " + texto.Length + " >>\nstream\n" + texto + "\nendstream");
            }

            int inicioXref = pdf.Length;
            pdf.Append("xref\n0 " + (posicoes.Count + 1) + "\n0000000000 65535 f \n");
            foreach (int posicao in posicoes)
            {
                pdf.Append(posicao.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size " + (posicoes.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + inicioXref + "\n%%EOF\n");

            File.WriteAllBytes(arquivoRetorno, Encoding.GetEncoding(1252).GetBytes(pdf.ToString()));
            return "Operação " + idOperacao + ": " + paginas.Count + " página(s) gerada(s)";
        }

        static void EscreveObjeto(StringBuilder pdf, List<int> posicoes, string conteudo)
        {
            posicoes.Add(pdf.Length);
            pdf.Append(posicoes.Count + " 0 obj\n" + conteudo + "\nendobj\n");
        }

        static string Escapa(string texto)
        {
            return (texto ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }
    }
}
