namespace language.LanguageService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LanguageService.IProjectService")]
    public interface IProjectService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetUserProjects", ReplyAction="http://tempuri.org/IProjectService/GetUserProjectsResponse")]
        Project[] GetUserProjects(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetUserProjects", ReplyAction="http://tempuri.org/IProjectService/GetUserProjectsResponse")]
        System.Threading.Tasks.Task<Project[]> GetUserProjectsAsync(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetUserLanguages", ReplyAction="http://tempuri.org/IProjectService/GetUserLanguagesResponse")]
        Language[] GetUserLanguages(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetUserLanguages", ReplyAction="http://tempuri.org/IProjectService/GetUserLanguagesResponse")]
        System.Threading.Tasks.Task<Language[]> GetUserLanguagesAsync(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetProjectData", ReplyAction="http://tempuri.org/IProjectService/GetProjectDataResponse")]
        ProjectData GetProjectData(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, bool useUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetProjectData", ReplyAction="http://tempuri.org/IProjectService/GetProjectDataResponse")]
        System.Threading.Tasks.Task<ProjectData> GetProjectDataAsync(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, bool useUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/SetUserData", ReplyAction="http://tempuri.org/IProjectService/SetUserDataResponse")]
        void SetUserData(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, ProjectItem[] data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/SetUserData", ReplyAction="http://tempuri.org/IProjectService/SetUserDataResponse")]
        System.Threading.Tasks.Task SetUserDataAsync(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, ProjectItem[] data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/SetUserItem", ReplyAction="http://tempuri.org/IProjectService/SetUserItemResponse")]
        void SetUserItem(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, ProjectItem data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/SetUserItem", ReplyAction="http://tempuri.org/IProjectService/SetUserItemResponse")]
        System.Threading.Tasks.Task SetUserItemAsync(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, ProjectItem data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/CommitUserChangesRequest", ReplyAction="http://tempuri.org/IProjectService/CommitUserChangesRequestResponse")]
        void CommitUserChangesRequest(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/CommitUserChangesRequest", ReplyAction="http://tempuri.org/IProjectService/CommitUserChangesRequestResponse")]
        System.Threading.Tasks.Task CommitUserChangesRequestAsync(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetPendingCommits", ReplyAction="http://tempuri.org/IProjectService/GetPendingCommitsResponse")]
        LanguageCommitInfo[] GetPendingCommits(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetPendingCommits", ReplyAction="http://tempuri.org/IProjectService/GetPendingCommitsResponse")]
        System.Threading.Tasks.Task<LanguageCommitInfo[]> GetPendingCommitsAsync(System.Guid userId, string securityTicket);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetTicketLanguageData", ReplyAction="http://tempuri.org/IProjectService/GetTicketLanguageDataResponse")]
        ProjectData GetTicketLanguageData(System.Guid userId, string securityTicket, System.Guid ticketId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/GetTicketLanguageData", ReplyAction="http://tempuri.org/IProjectService/GetTicketLanguageDataResponse")]
        System.Threading.Tasks.Task<ProjectData> GetTicketLanguageDataAsync(System.Guid userId, string securityTicket, System.Guid ticketId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/UpdateTicketUserItem", ReplyAction="http://tempuri.org/IProjectService/UpdateTicketUserItemResponse")]
        void UpdateTicketUserItem(System.Guid userId, string securityTicket, System.Guid ticket, ProjectItem data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/UpdateTicketUserItem", ReplyAction="http://tempuri.org/IProjectService/UpdateTicketUserItemResponse")]
        System.Threading.Tasks.Task UpdateTicketUserItemAsync(System.Guid userId, string securityTicket, System.Guid ticket, ProjectItem data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/CommitTicketLanguageData", ReplyAction="http://tempuri.org/IProjectService/CommitTicketLanguageDataResponse")]
        void CommitTicketLanguageData(System.Guid userId, string securityTicket, System.Guid ticket, int reviewResult, string reviewDescription);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IProjectService/CommitTicketLanguageData", ReplyAction="http://tempuri.org/IProjectService/CommitTicketLanguageDataResponse")]
        System.Threading.Tasks.Task CommitTicketLanguageDataAsync(System.Guid userId, string securityTicket, System.Guid ticket, int reviewResult, string reviewDescription);
    }
}
