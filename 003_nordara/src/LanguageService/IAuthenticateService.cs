namespace nordara.LanguageService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LanguageService.IAuthenticateService")]
    public interface IAuthenticateService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticateService/Authenticate", ReplyAction="http://tempuri.org/IAuthenticateService/AuthenticateResponse")]
        language.LanguageService.User Authenticate(string login, string pass);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticateService/Authenticate", ReplyAction="http://tempuri.org/IAuthenticateService/AuthenticateResponse")]
        System.Threading.Tasks.Task<language.LanguageService.User> AuthenticateAsync(string login, string pass);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticateService/Logout", ReplyAction="http://tempuri.org/IAuthenticateService/LogoutResponse")]
        bool Logout(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticateService/Logout", ReplyAction="http://tempuri.org/IAuthenticateService/LogoutResponse")]
        System.Threading.Tasks.Task<bool> LogoutAsync(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticateService/Ping", ReplyAction="http://tempuri.org/IAuthenticateService/PingResponse")]
        bool Ping(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAuthenticateService/Ping", ReplyAction="http://tempuri.org/IAuthenticateService/PingResponse")]
        System.Threading.Tasks.Task<bool> PingAsync(System.Guid userId, string securityTicket);
    }
}
