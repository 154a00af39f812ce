namespace language.LanguageService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LanguageService.IEditorService")]
    public interface IEditorService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEditorService/AddProcess", ReplyAction="http://tempuri.org/IEditorService/AddProcessResponse")]
        bool AddProcess(System.Guid adminId, string securityTicket, System.Guid processGroup, System.Guid processId, string value, string extended);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEditorService/AddProcess", ReplyAction="http://tempuri.org/IEditorService/AddProcessResponse")]
        System.Threading.Tasks.Task<bool> AddProcessAsync(System.Guid adminId, string securityTicket, System.Guid processGroup, System.Guid processId, string value, string extended);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEditorService/EditProcessGroup", ReplyAction="http://tempuri.org/IEditorService/EditProcessGroupResponse")]
        bool EditProcessGroup(System.Guid adminId, string securityTicket, System.Guid processGroup, System.Guid processId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEditorService/EditProcessGroup", ReplyAction="http://tempuri.org/IEditorService/EditProcessGroupResponse")]
        System.Threading.Tasks.Task<bool> EditProcessGroupAsync(System.Guid adminId, string securityTicket, System.Guid processGroup, System.Guid processId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEditorService/RemoveProcess", ReplyAction="http://tempuri.org/IEditorService/RemoveProcessResponse")]
        bool RemoveProcess(System.Guid adminId, string securityTicket, System.Guid processId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IEditorService/RemoveProcess", ReplyAction="http://tempuri.org/IEditorService/RemoveProcessResponse")]
        System.Threading.Tasks.Task<bool> RemoveProcessAsync(System.Guid adminId, string securityTicket, System.Guid processId);
    }
}
