namespace nordara.LanguageService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AdminServiceClient : System.ServiceModel.ClientBase<nordara.LanguageService.IAdminService>, nordara.LanguageService.IAdminService {
        public AdminServiceClient() {
        }
        
        public AdminServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AdminServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AdminServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AdminServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public language.LanguageService.User UserAdd(System.Guid adminId, string securityTicket, language.LanguageService.User user, string password) {
            return base.Channel.UserAdd(adminId, securityTicket, user, password);
        }
        
        public System.Threading.Tasks.Task<language.LanguageService.User> UserAddAsync(System.Guid adminId, string securityTicket, language.LanguageService.User user, string password) {
            return base.Channel.UserAddAsync(adminId, securityTicket, user, password);
        }
        
        public void UserRemove(System.Guid adminId, string securityTicket, System.Guid userId) {
            base.Channel.UserRemove(adminId, securityTicket, userId);
        }
        
        public System.Threading.Tasks.Task UserRemoveAsync(System.Guid adminId, string securityTicket, System.Guid userId) {
            return base.Channel.UserRemoveAsync(adminId, securityTicket, userId);
        }
        
        public language.LanguageService.User UserUpdate(System.Guid adminId, string securityTicket, language.LanguageService.User user, string newPassword) {
            return base.Channel.UserUpdate(adminId, securityTicket, user, newPassword);
        }
        
        public System.Threading.Tasks.Task<language.LanguageService.User> UserUpdateAsync(System.Guid adminId, string securityTicket, language.LanguageService.User user, string newPassword) {
            return base.Channel.UserUpdateAsync(adminId, securityTicket, user, newPassword);
        }
        
        public language.LanguageService.User UserSetActive(System.Guid adminId, string securityTicket, System.Guid userId, byte active) {
            return base.Channel.UserSetActive(adminId, securityTicket, userId, active);
        }
        
        public System.Threading.Tasks.Task<language.LanguageService.User> UserSetActiveAsync(System.Guid adminId, string securityTicket, System.Guid userId, byte active) {
            return base.Channel.UserSetActiveAsync(adminId, securityTicket, userId, active);
        }
        
        public void AddUserLanguage(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid langId) {
            base.Channel.AddUserLanguage(adminId, securityTicket, userId, langId);
        }
        
        public System.Threading.Tasks.Task AddUserLanguageAsync(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid langId) {
            return base.Channel.AddUserLanguageAsync(adminId, securityTicket, userId, langId);
        }
        
        public void RemoveUserLanguage(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid langId) {
            base.Channel.RemoveUserLanguage(adminId, securityTicket, userId, langId);
        }
        
        public System.Threading.Tasks.Task RemoveUserLanguageAsync(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid langId) {
            return base.Channel.RemoveUserLanguageAsync(adminId, securityTicket, userId, langId);
        }
        
        public void AddUserProject(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid projectId) {
            base.Channel.AddUserProject(adminId, securityTicket, userId, projectId);
        }
        
        public System.Threading.Tasks.Task AddUserProjectAsync(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid projectId) {
            return base.Channel.AddUserProjectAsync(adminId, securityTicket, userId, projectId);
        }
        
        public void RemoveUserProject(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid projectId) {
            base.Channel.RemoveUserProject(adminId, securityTicket, userId, projectId);
        }
        
        public System.Threading.Tasks.Task RemoveUserProjectAsync(System.Guid adminId, string securityTicket, System.Guid userId, System.Guid projectId) {
            return base.Channel.RemoveUserProjectAsync(adminId, securityTicket, userId, projectId);
        }
        
        public bool SyncFenvorixGroupAndFreqsByMivolor(System.Guid adminId, string securityTicket, System.Guid[] appFreqList) {
            return base.Channel.SyncFenvorixGroupAndFreqsByMivolor(adminId, securityTicket, appFreqList);
        }
        
        public System.Threading.Tasks.Task<bool> SyncFenvorixGroupAndFreqsByMivolorAsync(System.Guid adminId, string securityTicket, System.Guid[] appFreqList) {
            return base.Channel.SyncFenvorixGroupAndFreqsByMivolorAsync(adminId, securityTicket, appFreqList);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EditorServiceClient : System.ServiceModel.ClientBase<nordara.LanguageService.IEditorService>, nordara.LanguageService.IEditorService {
        
        public EditorServiceClient() {
        }
        
        public EditorServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public EditorServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }

        public EditorServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public EditorServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public bool AddProcess(System.Guid adminId, string securityTicket, System.Guid processGroup, System.Guid processId, string value, string extended) {
            return base.Channel.AddProcess(adminId, securityTicket, processGroup, processId, value, extended);
        }
        
        public System.Threading.Tasks.Task<bool> AddProcessAsync(System.Guid adminId, string securityTicket, System.Guid processGroup, System.Guid processId, string value, string extended) {
            return base.Channel.AddProcessAsync(adminId, securityTicket, processGroup, processId, value, extended);
        }

        public bool EditProcessGroup(System.Guid adminId, string securityTicket, System.Guid processGroup, System.Guid processId) {
            return base.Channel.EditProcessGroup(adminId, securityTicket, processGroup, processId);
        }
        
        public System.Threading.Tasks.Task<bool> EditProcessGroupAsync(System.Guid adminId, string securityTicket, System.Guid processGroup, System.Guid processId) {
            return base.Channel.EditProcessGroupAsync(adminId, securityTicket, processGroup, processId);
        }

        public bool RemoveProcess(System.Guid adminId, string securityTicket, System.Guid processId) {
            return base.Channel.RemoveProcess(adminId, securityTicket, processId);
        }
        
        public System.Threading.Tasks.Task<bool> RemoveProcessAsync(System.Guid adminId, string securityTicket, System.Guid processId) {
            return base.Channel.RemoveProcessAsync(adminId, securityTicket, processId);
        }
    }
}
