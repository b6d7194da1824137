using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Albelio.Services.Helpers
{
    /// <summary>
    /// Calls a SOAP service through a client proxy made from its WSDL at run time
    /// </summary>
    public static class SOAPHelper
    {
        /// <summary>
        /// Reads the service's WSDL and compiles its client proxy: the proxy's type (its address the one the WSDL gives)
        /// </summary>
        public static Type CreateServiceInstance(string wsdl)
        {
            ServiceDescription description;
            using (var client = new WebClient())
            using (var stream = client.OpenRead(wsdl))
                description = ServiceDescription.Read(stream);

            var importer = new ServiceDescriptionImporter
            {
                ProtocolName = "Soap",
                Style = ServiceDescriptionImportStyle.Client,
                CodeGenerationOptions = CodeGenerationOptions.GenerateProperties
            };
            importer.AddServiceDescription(description, null, null);
            var codeNamespace = new CodeNamespace();
            var unit = new CodeCompileUnit();
            unit.Namespaces.Add(codeNamespace);
            var warnings = importer.Import(codeNamespace, unit);
            if (warnings != 0)
                throw new InvalidOperationException("The WSDL of " + wsdl + " could not be imported: " + warnings);

            using (var provider = CodeDomProvider.CreateProvider("CSharp"))
            {
                var results = provider.CompileAssemblyFromDom(
                    new CompilerParameters(new[] { "System.dll", "System.Web.Services.dll", "System.Xml.dll" }) { GenerateInMemory = true }, unit);
                if (results.Errors.HasErrors)
                    throw new InvalidOperationException("The client of " + wsdl + " could not be compiled: " + results.Errors[0].ErrorText);
                return results.CompiledAssembly.GetTypes().First(t => typeof(SoapHttpClientProtocol).IsAssignableFrom(t));
            }
        }

        /// <summary>
        /// Calls a method of the service that takes one (request) parameter: the request's members are set, in their
        /// order, from the values given; answers the method's result
        /// </summary>
        public static object InvokeServiceMethodOneParam(Type serviceType, string methodName, object[] parameters)
        {
            var service = Activator.CreateInstance(serviceType);
            var method = serviceType.GetMethod(methodName) ?? throw new MissingMethodException(serviceType.Name, methodName);
            var requestType = method.GetParameters().Single().ParameterType;
            var request = Activator.CreateInstance(requestType);
            var members = requestType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite).OrderBy(p => p.MetadataToken).ToList();
            for (var i = 0; i < parameters.Length && i < members.Count; i++)
                members[i].SetValue(request, parameters[i] == null ? null : Convert.ChangeType(parameters[i], members[i].PropertyType));
            try
            {
                return method.Invoke(service, new[] { request });
            }
            catch (TargetInvocationException exc) when (exc.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(exc.InnerException).Throw();
                throw;
            }
        }
    }
}
