/*
 * Declares the wrapped SOAP message bodies of the SMS service. Each class's MessageContract fixes
 * the name and namespace of its wrapper element, and each field becomes one element inside it.
 */
namespace Albelio.Services.MobilPaySmsService
{
    // The messages of the web2sms SOAP service that Soap_Api_ServicePort sends and receives (in the form the
    // service reference generator gives them)

    [System.ServiceModel.MessageContractAttribute(WrapperName="sendSmsAuthKeyResponse", WrapperNamespace="https://www.web2sms.ro/api", IsWrapped=true)]
    public class sendSmsAuthKeyResponse
    {
        /// <summary>
        /// Namespace "" writes the element unqualified inside the namespace-qualified wrapper;
        /// Order 0 places it first in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string id;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="checkStatus", WrapperNamespace="https://www.web2sms.ro/api", IsWrapped=true)]
    public class checkStatusRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string messageId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="checkStatusResponse", WrapperNamespace="https://www.web2sms.ro/api", IsWrapped=true)]
    public class checkStatusResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string status;
    }

    /// <summary>
    /// With no members, the request body is only the empty wrapper element.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="showIp", WrapperNamespace="https://www.web2sms.ro/api", IsWrapped=true)]
    public class showIpRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="showIpResponse", WrapperNamespace="https://www.web2sms.ro/api", IsWrapped=true)]
    public class showIpResponse
    {
        /// <summary>
        /// The @ escapes the keyword, so the field and its element are named return.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string @return;
    }
}
