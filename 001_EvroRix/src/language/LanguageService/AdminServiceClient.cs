namespace language.LanguageService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AdminServiceClient : System.ServiceModel.ClientBase<IAdminService>, IAdminService {
        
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
        
        public User UserAdd(System.Guid adminId, string securityTicket, User user, string password) {
            return base.Channel.UserAdd(adminId, securityTicket, user, password);
        }
        
        public System.Threading.Tasks.Task<User> UserAddAsync(System.Guid adminId, string securityTicket, User user, string password) {
            return base.Channel.UserAddAsync(adminId, securityTicket, user, password);
        }
        
        public void UserRemove(System.Guid adminId, string securityTicket, System.Guid userId) {
            base.Channel.UserRemove(adminId, securityTicket, userId);
        }
        
        public System.Threading.Tasks.Task UserRemoveAsync(System.Guid adminId, string securityTicket, System.Guid userId) {
            return base.Channel.UserRemoveAsync(adminId, securityTicket, userId);
        }
        
        public User UserUpdate(System.Guid adminId, string securityTicket, User user, string newPassword) {
            return base.Channel.UserUpdate(adminId, securityTicket, user, newPassword);
        }
        
        public System.Threading.Tasks.Task<User> UserUpdateAsync(System.Guid adminId, string securityTicket, User user, string newPassword) {
            return base.Channel.UserUpdateAsync(adminId, securityTicket, user, newPassword);
        }
        
        public User UserSetActive(System.Guid adminId, string securityTicket, System.Guid userId, byte active) {
            return base.Channel.UserSetActive(adminId, securityTicket, userId, active);
        }
        
        public System.Threading.Tasks.Task<User> UserSetActiveAsync(System.Guid adminId, string securityTicket, System.Guid userId, byte active) {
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
}
