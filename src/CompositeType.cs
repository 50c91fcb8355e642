using System.Runtime.Serialization;

namespace GeraDocumentoDiarioOficial
{
    // OBSERVAÇÃO: Você pode usar o comando "Renomear" no menu "Refatorar" para alterar o nome de classe "CompositeType" no código, svc e arquivo de configuração ao mesmo tempo.
    [DataContract]
    public class CompositeType
    {
        /// <summary>
        /// These defaults apply only when constructed in code; DataContractSerializer skips field
        /// initializers, so absent members deserialize as false or null.
        /// </summary>
        bool boolValue = true;
        string strArquivoJson = "";
        string strArquivoRetorno = " ";

        string idOperacao = "";

        [DataMember]
        public string IdOperacao
        {
            get { return idOperacao; }
            set { idOperacao = value; }
        }

        [DataMember]
        public bool BoolValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }

        [DataMember]
        public string StrArquivoJson
        {
            get { return strArquivoJson; }
            set { strArquivoJson = value; }
        }
        [DataMember]
        public string StrArquivoRetorno
        {
            get { return strArquivoRetorno; }
            set { strArquivoRetorno = value; }
        }
    }
}
