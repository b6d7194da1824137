using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Albelio.Services.MobilPaySmsService
{

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(Namespace="urn:Soap_Api_Service", ConfigurationName="MobilPaySmsService.Soap_Api_ServicePort")]
    public interface Soap_Api_ServicePort
    {
        
        [OperationContractAttribute(Action="http://schemas.xmlsoap.org/soap/envelope/#Soap_Api_Service#sendSmsAuthKey", ReplyAction="*")]
        [XmlSerializerFormatAttribute(Style=OperationFormatStyle.Rpc, SupportFaults=true, Use=OperationFormatUse.Encoded)]
        sendSmsAuthKeyResponse sendSmsAuthKey(sendSmsAuthKeyRequest request);

        [OperationContractAttribute(Action="http://schemas.xmlsoap.org/soap/envelope/#Soap_Api_Service#sendSmsAuthKey", ReplyAction="*")]
        Task<sendSmsAuthKeyResponse> sendSmsAuthKeyAsync(sendSmsAuthKeyRequest request);

        [OperationContractAttribute(Action="http://schemas.xmlsoap.org/soap/envelope/#Soap_Api_Service#checkStatus", ReplyAction="*")]
        [XmlSerializerFormatAttribute(Style=OperationFormatStyle.Rpc, SupportFaults=true, Use=OperationFormatUse.Encoded)]
        checkStatusResponse checkStatus(checkStatusRequest request);

        [OperationContractAttribute(Action="http://schemas.xmlsoap.org/soap/envelope/#Soap_Api_Service#checkStatus", ReplyAction="*")]
        Task<checkStatusResponse> checkStatusAsync(checkStatusRequest request);

        [OperationContractAttribute(Action="http://schemas.xmlsoap.org/soap/envelope/#Soap_Api_Service#showIp", ReplyAction="*")]
        [XmlSerializerFormatAttribute(Style=OperationFormatStyle.Rpc, SupportFaults=true, Use=OperationFormatUse.Encoded)]
        showIpResponse showIp(showIpRequest request);

        [OperationContractAttribute(Action="http://schemas.xmlsoap.org/soap/envelope/#Soap_Api_Service#showIp", ReplyAction="*")]
        Task<showIpResponse> showIpAsync(showIpRequest request);
    }
}
