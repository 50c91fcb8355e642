using System.Collections.Generic;
using System.ServiceModel;

namespace GeraDocumentoDiarioOficial
{
    // OBSERVAÇÃO: você pode usar o comando "Renomear" no menu "Refatorar" para alterar o nome de interface "IService1" no código e no arquivo de configuração ao mesmo tempo.
    [ServiceContract]
    public interface IService1
    {
        /// <summary>
        /// Results come back as a positional list: index 0 is the build result, index 1 is the page
        /// count.
        /// </summary>
        [OperationContract]
        List<string> GetData(string idOperacao, string strArquivoJson, string strArquivoRetorno);

        [OperationContract]
        CompositeType GetDataUsingDataContract(CompositeType composite);
    }
}
