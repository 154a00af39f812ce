using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;

namespace language.LanguageService
{
    [DebuggerStepThrough]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class InfoServiceClient : ClientBase<IInfoService>, IInfoService
    {

        public InfoServiceClient()
        {
        }

        public InfoServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public InfoServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public InfoServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public InfoServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetLanguageList"/> method.
        /// </summary>
        public Language[] GetLanguageList()
        {
            return base.Channel.GetLanguageList();
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetLanguageListAsync"/> method.
        /// </summary>
        public Task<Language[]> GetLanguageListAsync()
        {
            return base.Channel.GetLanguageListAsync();
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetUserList"/> method.
        /// </summary>
        public User[] GetUserList()
        {
            return base.Channel.GetUserList();
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetUserListAsync"/> method.
        /// </summary>
        public Task<User[]> GetUserListAsync()
        {
            return base.Channel.GetUserListAsync();
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetDirectoryList"/> method.
        /// </summary>
        public Directory[] GetDirectoryList()
        {
            return base.Channel.GetDirectoryList();
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetDirectoryListAsync"/> method.
        /// </summary>
        public Task<Directory[]> GetDirectoryListAsync()
        {
            return base.Channel.GetDirectoryListAsync();
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetProjectList"/> method.
        /// </summary>
        public Project[] GetProjectList()
        {
            return base.Channel.GetProjectList();
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetProjectListAsync"/> method.
        /// </summary>
        public Task<Project[]> GetProjectListAsync()
        {
            return base.Channel.GetProjectListAsync();
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetLanguage"/> method.
        /// </summary>
        public ProjectData GetLanguage(System.Guid projectId, System.Guid languageId)
        {
            return base.Channel.GetLanguage(projectId, languageId);
        }

        /// <summary>
        /// Implementation of the <see cref="IInfoService.GetLanguageAsync"/> method.
        /// </summary>
        public Task<ProjectData> GetLanguageAsync(System.Guid projectId, System.Guid languageId)
        {
            return base.Channel.GetLanguageAsync(projectId, languageId);
        }

        public Language[] GetUserLanguageList(System.Guid userId)
        {
            return base.Channel.GetUserLanguageList(userId);
        }

        public Task<Language[]> GetUserLanguageListAsync(System.Guid userId)
        {
            return base.Channel.GetUserLanguageListAsync(userId);
        }

        public Project[] GetUserProjectList(System.Guid userId)
        {
            return base.Channel.GetUserProjectList(userId);
        }

        public Task<Project[]> GetUserProjectListAsync(System.Guid userId)
        {
            return base.Channel.GetUserProjectListAsync(userId);
        }
    }

    [DebuggerStepThrough]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AuthenticateServiceClient : ClientBase<IAuthenticateService>, IAuthenticateService
    {

        public AuthenticateServiceClient()
        {
        }

        public AuthenticateServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public AuthenticateServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public AuthenticateServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public AuthenticateServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Implementation of the <see cref="IAuthenticateService.Authenticate"/> method.
        /// </summary>
        public User Authenticate(string login, string pass)
        {
            return base.Channel.Authenticate(login, pass);
        }

        /// <summary>
        /// Implementation of the <see cref="IAuthenticateService.AuthenticateAsync"/> method.
        /// </summary>
        public Task<User> AuthenticateAsync(string login, string pass)
        {
            return base.Channel.AuthenticateAsync(login, pass);
        }

        /// <summary>
        /// Implementation of the <see cref="IAuthenticateService.Logout"/> method.
        /// </summary>
        public bool Logout(System.Guid userId, string securityTicket)
        {
            return base.Channel.Logout(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IAuthenticateService.LogoutAsync"/> method.
        /// </summary>
        public Task<bool> LogoutAsync(System.Guid userId, string securityTicket)
        {
            return base.Channel.LogoutAsync(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IAuthenticateService.Ping"/> method.
        /// </summary>
        public bool Ping(System.Guid userId, string securityTicket)
        {
            return base.Channel.Ping(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IAuthenticateService.PingAsync"/> method.
        /// </summary>
        public Task<bool> PingAsync(System.Guid userId, string securityTicket)
        {
            return base.Channel.PingAsync(userId, securityTicket);
        }
    }

    [DebuggerStepThrough]
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class ProjectServiceClient : ClientBase<IProjectService>, IProjectService
    {

        public ProjectServiceClient()
        {
        }

        public ProjectServiceClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public ProjectServiceClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public ProjectServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public ProjectServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetUserProjects"/> method.
        /// </summary>
        public Project[] GetUserProjects(System.Guid userId, string securityTicket)
        {
            return base.Channel.GetUserProjects(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetUserProjectsAsync"/> method.
        /// </summary>
        public Task<Project[]> GetUserProjectsAsync(System.Guid userId, string securityTicket)
        {
            return base.Channel.GetUserProjectsAsync(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetUserLanguages"/> method.
        /// </summary>
        public Language[] GetUserLanguages(System.Guid userId, string securityTicket)
        {
            return base.Channel.GetUserLanguages(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetUserLanguagesAsync"/> method.
        /// </summary>
        public Task<Language[]> GetUserLanguagesAsync(System.Guid userId, string securityTicket)
        {
            return base.Channel.GetUserLanguagesAsync(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetProjectData"/> method.
        /// </summary>
        public ProjectData GetProjectData(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, bool useUserData)
        {
            return base.Channel.GetProjectData(userId, securityTicket, projectId, languageId, useUserData);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetProjectDataAsync"/> method.
        /// </summary>
        public Task<ProjectData> GetProjectDataAsync(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, bool useUserData)
        {
            return base.Channel.GetProjectDataAsync(userId, securityTicket, projectId, languageId, useUserData);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.SetUserData"/> method.
        /// </summary>
        public void SetUserData(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, ProjectItem[] data)
        {
            base.Channel.SetUserData(userId, securityTicket, projectId, languageId, data);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.SetUserDataAsync"/> method.
        /// </summary>
        public Task SetUserDataAsync(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, ProjectItem[] data)
        {
            return base.Channel.SetUserDataAsync(userId, securityTicket, projectId, languageId, data);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.SetUserItem"/> method.
        /// </summary>
        public void SetUserItem(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, ProjectItem data)
        {
            base.Channel.SetUserItem(userId, securityTicket, projectId, languageId, data);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.SetUserItemAsync"/> method.
        /// </summary>
        public Task SetUserItemAsync(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId, ProjectItem data)
        {
            return base.Channel.SetUserItemAsync(userId, securityTicket, projectId, languageId, data);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.CommitUserChangesRequest"/> method.
        /// </summary>
        public void CommitUserChangesRequest(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId)
        {
            base.Channel.CommitUserChangesRequest(userId, securityTicket, projectId, languageId);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.CommitUserChangesRequestAsync"/> method.
        /// </summary>
        public Task CommitUserChangesRequestAsync(System.Guid userId, string securityTicket, System.Guid projectId, System.Guid languageId)
        {
            return base.Channel.CommitUserChangesRequestAsync(userId, securityTicket, projectId, languageId);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetPendingCommits"/> method.
        /// </summary>
        public LanguageCommitInfo[] GetPendingCommits(System.Guid userId, string securityTicket)
        {
            return base.Channel.GetPendingCommits(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetPendingCommitsAsync"/> method.
        /// </summary>
        public Task<LanguageCommitInfo[]> GetPendingCommitsAsync(System.Guid userId, string securityTicket)
        {
            return base.Channel.GetPendingCommitsAsync(userId, securityTicket);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetTicketLanguageData"/> method.
        /// </summary>
        public ProjectData GetTicketLanguageData(System.Guid userId, string securityTicket, System.Guid ticketId)
        {
            return base.Channel.GetTicketLanguageData(userId, securityTicket, ticketId);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.GetTicketLanguageDataAsync"/> method.
        /// </summary>
        public Task<ProjectData> GetTicketLanguageDataAsync(System.Guid userId, string securityTicket, System.Guid ticketId)
        {
            return base.Channel.GetTicketLanguageDataAsync(userId, securityTicket, ticketId);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.UpdateTicketUserItem"/> method.
        /// </summary>
        public void UpdateTicketUserItem(System.Guid userId, string securityTicket, System.Guid ticket, ProjectItem data)
        {
            base.Channel.UpdateTicketUserItem(userId, securityTicket, ticket, data);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.UpdateTicketUserItemAsync"/> method.
        /// </summary>
        public Task UpdateTicketUserItemAsync(System.Guid userId, string securityTicket, System.Guid ticket, ProjectItem data)
        {
            return base.Channel.UpdateTicketUserItemAsync(userId, securityTicket, ticket, data);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.CommitTicketLanguageData"/> method.
        /// </summary>
        public void CommitTicketLanguageData(System.Guid userId, string securityTicket, System.Guid ticket, int reviewResult, string reviewDescription)
        {
            base.Channel.CommitTicketLanguageData(userId, securityTicket, ticket, reviewResult, reviewDescription);
        }

        /// <summary>
        /// Implementation of the <see cref="IProjectService.CommitTicketLanguageDataAsync"/> method.
        /// </summary>
        public Task CommitTicketLanguageDataAsync(System.Guid userId, string securityTicket, System.Guid ticket, int reviewResult, string reviewDescription)
        {
            return base.Channel.CommitTicketLanguageDataAsync(userId, securityTicket, ticket, reviewResult, reviewDescription);
        }
    }

}
