namespace language.LanguageService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LanguageService.IInfoService")]
    public interface IInfoService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetLanguageList", ReplyAction="http://tempuri.org/IInfoService/GetLanguageListResponse")]
        Language[] GetLanguageList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetLanguageList", ReplyAction="http://tempuri.org/IInfoService/GetLanguageListResponse")]
        System.Threading.Tasks.Task<Language[]> GetLanguageListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserList", ReplyAction="http://tempuri.org/IInfoService/GetUserListResponse")]
        User[] GetUserList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserList", ReplyAction="http://tempuri.org/IInfoService/GetUserListResponse")]
        System.Threading.Tasks.Task<User[]> GetUserListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetDirectoryList", ReplyAction="http://tempuri.org/IInfoService/GetDirectoryListResponse")]
        Directory[] GetDirectoryList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetDirectoryList", ReplyAction="http://tempuri.org/IInfoService/GetDirectoryListResponse")]
        System.Threading.Tasks.Task<Directory[]> GetDirectoryListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetProjectList", ReplyAction="http://tempuri.org/IInfoService/GetProjectListResponse")]
        Project[] GetProjectList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetProjectList", ReplyAction="http://tempuri.org/IInfoService/GetProjectListResponse")]
        System.Threading.Tasks.Task<Project[]> GetProjectListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetLanguage", ReplyAction="http://tempuri.org/IInfoService/GetLanguageResponse")]
        ProjectData GetLanguage(System.Guid projectId, System.Guid languageId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetLanguage", ReplyAction="http://tempuri.org/IInfoService/GetLanguageResponse")]
        System.Threading.Tasks.Task<ProjectData> GetLanguageAsync(System.Guid projectId, System.Guid languageId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserLanguageList", ReplyAction="http://tempuri.org/IInfoService/GetUserLanguageListResponse")]
        Language[] GetUserLanguageList(System.Guid userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserLanguageList", ReplyAction="http://tempuri.org/IInfoService/GetUserLanguageListResponse")]
        System.Threading.Tasks.Task<Language[]> GetUserLanguageListAsync(System.Guid userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserProjectList", ReplyAction="http://tempuri.org/IInfoService/GetUserProjectListResponse")]
        Project[] GetUserProjectList(System.Guid userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserProjectList", ReplyAction="http://tempuri.org/IInfoService/GetUserProjectListResponse")]
        System.Threading.Tasks.Task<Project[]> GetUserProjectListAsync(System.Guid userId);
    }
}
