namespace nordara.LanguageService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LanguageService.IInfoService")]
    public interface IInfoService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetLanguageList", ReplyAction="http://tempuri.org/IInfoService/GetLanguageListResponse")]
        language.LanguageService.Language[] GetLanguageList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetLanguageList", ReplyAction="http://tempuri.org/IInfoService/GetLanguageListResponse")]
        System.Threading.Tasks.Task<language.LanguageService.Language[]> GetLanguageListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserList", ReplyAction="http://tempuri.org/IInfoService/GetUserListResponse")]
        language.LanguageService.User[] GetUserList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserList", ReplyAction="http://tempuri.org/IInfoService/GetUserListResponse")]
        System.Threading.Tasks.Task<language.LanguageService.User[]> GetUserListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetDirectoryList", ReplyAction="http://tempuri.org/IInfoService/GetDirectoryListResponse")]
        language.LanguageService.Directory[] GetDirectoryList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetDirectoryList", ReplyAction="http://tempuri.org/IInfoService/GetDirectoryListResponse")]
        System.Threading.Tasks.Task<language.LanguageService.Directory[]> GetDirectoryListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetProjectList", ReplyAction="http://tempuri.org/IInfoService/GetProjectListResponse")]
        language.LanguageService.Project[] GetProjectList();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetProjectList", ReplyAction="http://tempuri.org/IInfoService/GetProjectListResponse")]
        System.Threading.Tasks.Task<language.LanguageService.Project[]> GetProjectListAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetLanguage", ReplyAction="http://tempuri.org/IInfoService/GetLanguageResponse")]
        language.LanguageService.ProjectData GetLanguage(System.Guid projectId, System.Guid languageId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetLanguage", ReplyAction="http://tempuri.org/IInfoService/GetLanguageResponse")]
        System.Threading.Tasks.Task<language.LanguageService.ProjectData> GetLanguageAsync(System.Guid projectId, System.Guid languageId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserLanguageList", ReplyAction="http://tempuri.org/IInfoService/GetUserLanguageListResponse")]
        language.LanguageService.Language[] GetUserLanguageList(System.Guid userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserLanguageList", ReplyAction="http://tempuri.org/IInfoService/GetUserLanguageListResponse")]
        System.Threading.Tasks.Task<language.LanguageService.Language[]> GetUserLanguageListAsync(System.Guid userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserProjectList", ReplyAction="http://tempuri.org/IInfoService/GetUserProjectListResponse")]
        language.LanguageService.Project[] GetUserProjectList(System.Guid userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IInfoService/GetUserProjectList", ReplyAction="http://tempuri.org/IInfoService/GetUserProjectListResponse")]
        System.Threading.Tasks.Task<language.LanguageService.Project[]> GetUserProjectListAsync(System.Guid userId);
    }
}
