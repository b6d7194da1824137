namespace Albelio.Services.MobilPaySmsService
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="sendSmsAuthKey", WrapperNamespace="https://www.web2sms.ro/api", IsWrapped=true)]
    public class sendSmsAuthKeyRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string username;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string authKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string sender;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string recipient;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string message;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public System.DateTime scheduleDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        public int validity;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        public string callbackUrl;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        public string userData;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        public string visibleMessage;
        
        public sendSmsAuthKeyRequest()
        {
        }
        
        public sendSmsAuthKeyRequest(string username, string authKey, string sender, string recipient, string message, System.DateTime scheduleDate, int validity, string callbackUrl, string userData, string visibleMessage)
        {
            this.username = username;
            this.authKey = authKey;
            this.sender = sender;
            this.recipient = recipient;
            this.message = message;
            this.scheduleDate = scheduleDate;
            this.validity = validity;
            this.callbackUrl = callbackUrl;
            this.userData = userData;
            this.visibleMessage = visibleMessage;
        }
    }

[System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class Soap_Api_ServicePortClient : System.ServiceModel.ClientBase<Soap_Api_ServicePort>, Soap_Api_ServicePort
    {
        
        public Soap_Api_ServicePortClient()
        {
        }
        
        public Soap_Api_ServicePortClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public Soap_Api_ServicePortClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public Soap_Api_ServicePortClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public Soap_Api_ServicePortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sendSmsAuthKeyResponse Soap_Api_ServicePort.sendSmsAuthKey(sendSmsAuthKeyRequest request)
        {
            return base.Channel.sendSmsAuthKey(request);
        }

        public string sendSmsAuthKey(string username, string authKey, string sender, string recipient, string message, System.DateTime scheduleDate, int validity, string callbackUrl, string userData, string visibleMessage)
        {
            sendSmsAuthKeyRequest inValue = new sendSmsAuthKeyRequest();
            inValue.username = username;
            inValue.authKey = authKey;
            inValue.sender = sender;
            inValue.recipient = recipient;
            inValue.message = message;
            inValue.scheduleDate = scheduleDate;
            inValue.validity = validity;
            inValue.callbackUrl = callbackUrl;
            inValue.userData = userData;
            inValue.visibleMessage = visibleMessage;
            sendSmsAuthKeyResponse retVal = ((Soap_Api_ServicePort)(this)).sendSmsAuthKey(inValue);
            return retVal.id;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<sendSmsAuthKeyResponse> Soap_Api_ServicePort.sendSmsAuthKeyAsync(sendSmsAuthKeyRequest request)
        {
            return base.Channel.sendSmsAuthKeyAsync(request);
        }

        public System.Threading.Tasks.Task<sendSmsAuthKeyResponse> sendSmsAuthKeyAsync(string username, string authKey, string sender, string recipient, string message, System.DateTime scheduleDate, int validity, string callbackUrl, string userData, string visibleMessage)
        {
            sendSmsAuthKeyRequest inValue = new sendSmsAuthKeyRequest();
            inValue.username = username;
            inValue.authKey = authKey;
            inValue.sender = sender;
            inValue.recipient = recipient;
            inValue.message = message;
            inValue.scheduleDate = scheduleDate;
            inValue.validity = validity;
            inValue.callbackUrl = callbackUrl;
            inValue.userData = userData;
            inValue.visibleMessage = visibleMessage;
            return ((Soap_Api_ServicePort)(this)).sendSmsAuthKeyAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkStatusResponse Soap_Api_ServicePort.checkStatus(checkStatusRequest request)
        {
            return base.Channel.checkStatus(request);
        }
        
        public string checkStatus(string messageId)
        {
            checkStatusRequest inValue = new checkStatusRequest();
            inValue.messageId = messageId;
            checkStatusResponse retVal = ((Soap_Api_ServicePort)(this)).checkStatus(inValue);
            return retVal.status;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<checkStatusResponse> Soap_Api_ServicePort.checkStatusAsync(checkStatusRequest request)
        {
            return base.Channel.checkStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<checkStatusResponse> checkStatusAsync(string messageId)
        {
            checkStatusRequest inValue = new checkStatusRequest();
            inValue.messageId = messageId;
            return ((Soap_Api_ServicePort)(this)).checkStatusAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        showIpResponse Soap_Api_ServicePort.showIp(showIpRequest request)
        {
            return base.Channel.showIp(request);
        }

        public string showIp()
        {
            showIpRequest inValue = new showIpRequest();
            showIpResponse retVal = ((Soap_Api_ServicePort)(this)).showIp(inValue);
            return retVal.@return;
        }
    
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<showIpResponse> Soap_Api_ServicePort.showIpAsync(showIpRequest request)
        {
            return base.Channel.showIpAsync(request);
        }

        public System.Threading.Tasks.Task<showIpResponse> showIpAsync()
        {
            showIpRequest inValue = new showIpRequest();
            return ((Soap_Api_ServicePort)(this)).showIpAsync(inValue);
        }
    }
}
