namespace language.LanguageService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LanguageService.IAdminService")]
    public interface IAdminService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UserAdd", ReplyAction="http://tempuri.org/IAdminService/UserAddResponse")]
        User UserAdd(System.Guid adminId, string securityTicket, User user, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UserAdd", ReplyAction="http://tempuri.org/IAdminService/UserAddResponse")]
        System.Threading.Tasks.Task<User> UserAddAsync(System.Guid adminId, string securityTicket, User user, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UserRemove", ReplyAction="http://tempuri.org/IAdminService/UserRemoveResponse")]
        void UserRemove(System.Guid adminId, string securityTicket, System.Guid userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UserRemove", ReplyAction="http://tempuri.org/IAdminService/UserRemoveResponse")]
        System.Threading.Tasks.Task UserRemoveAsync(System.Guid adminId, string securityTicket, System.Guid userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UserUpdate", ReplyAction="http://tempuri.org/IAdminService/UserUpdateResponse")]
        User UserUpdate(System.Guid adminId, string securityTicket, User user, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UserUpdate", ReplyAction="http://tempuri.org/IAdminService/UserUpdateResponse")]
        System.Threading.Tasks.Task<User> UserUpdateAsync(System.Guid adminId, string securityTicket, User user, string newPassword);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UserSetActive", ReplyAction="http://tempuri.org/IAdminService/UserSetActiveResponse")]
        User UserSetActive(System.Guid adminId, string securityTicket, System.Guid userId, byte active);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UserSetActive", ReplyAction="http://tempuri.org/IAdminService/UserSetActiveResponse")]
        System.Threading.Tasks.Task<User> UserSetActiveAsync(System.Guid adminId, string securityTicket, System.Guid userId, byte active);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/AddUserLanguage", ReplyAction="http://tempuri.org/IAdminService/AddUserLanguageResponse")]
        void AddUserLanguage(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid langId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/AddUserLanguage", ReplyAction="http://tempuri.org/IAdminService/AddUserLanguageResponse")]
        System.Threading.Tasks.Task AddUserLanguageAsync(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid langId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/RemoveUserLanguage", ReplyAction="http://tempuri.org/IAdminService/RemoveUserLanguageResponse")]
        void RemoveUserLanguage(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid langId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/RemoveUserLanguage", ReplyAction="http://tempuri.org/IAdminService/RemoveUserLanguageResponse")]
        System.Threading.Tasks.Task RemoveUserLanguageAsync(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid langId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/AddUserProject", ReplyAction="http://tempuri.org/IAdminService/AddUserProjectResponse")]
        void AddUserProject(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid projectId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/AddUserProject", ReplyAction="http://tempuri.org/IAdminService/AddUserProjectResponse")]
        System.Threading.Tasks.Task AddUserProjectAsync(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid projectId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/RemoveUserProject", ReplyAction="http://tempuri.org/IAdminService/RemoveUserProjectResponse")]
        void RemoveUserProject(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid projectId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/RemoveUserProject", ReplyAction="http://tempuri.org/IAdminService/RemoveUserProjectResponse")]
        System.Threading.Tasks.Task RemoveUserProjectAsync(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid projectId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/SyncFenvorixGroupAndFreqsByMivolor", ReplyAction="http://tempuri.org/IAdminService/SyncFenvorixGroupAndFreqsByMivolorResponse")]
        bool SyncFenvorixGroupAndFreqsByMivolor(System.Guid adminId, string securityTicket, System.Guid[] appFreqList);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/SyncFenvorixGroupAndFreqsByMivolor", ReplyAction="http://tempuri.org/IAdminService/SyncFenvorixGroupAndFreqsByMivolorResponse")]
        System.Threading.Tasks.Task<bool> SyncFenvorixGroupAndFreqsByMivolorAsync(System.Guid adminId, string securityTicket, System.Guid[] appFreqList);
    }
}
