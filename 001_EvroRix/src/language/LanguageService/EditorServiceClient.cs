namespace language.LanguageService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class EditorServiceClient : System.ServiceModel.ClientBase<IEditorService>, IEditorService {
        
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
