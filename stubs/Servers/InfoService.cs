// Part of the stand-in for the language server (see Program.cs): IInfoService answered from the
// language data folder, through the language library's own contract and data classes.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using language.LanguageService;

namespace Servers
{
    /// <summary>
    /// Each call rereads the data folder through LanguageData and keeps no cache. The directory and
    /// project lists come from reading every language's project files. The Async methods do the
    /// same work synchronously and return an already completed task.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, AddressFilterMode = AddressFilterMode.Any)]
    public class InfoService : IInfoService
    {
        private readonly string dataDir;

        public InfoService(string dataDir)
        {
            this.dataDir = dataDir;
        }

        public Language[] GetLanguageList()
        {
            Program.Log("soap GetLanguageList");
            return LanguageData.ReadLanguages(dataDir);
        }

        public ProjectData GetLanguage(Guid projectId, Guid languageId)
        {
            Program.Log("soap GetLanguage project=" + projectId + " language=" + languageId);
            ProjectData data = LanguageData.ReadProject(dataDir, projectId, languageId);
            if (data == null) throw new FaultException("No data for project " + projectId + ", language " + languageId);
            return data;
        }

        public Directory[] GetDirectoryList()
        {
            return LanguageData.ReadLanguages(dataDir)
                .SelectMany(l => LanguageData.ReadProjectIds(dataDir, l.Id).Select(p => LanguageData.ReadProject(dataDir, p, l.Id)))
                .SelectMany(d => d.DirectoryList).GroupBy(d => d.Id).Select(g => g.First()).ToArray();
        }

        public Project[] GetProjectList()
        {
            return LanguageData.ReadLanguages(dataDir).SelectMany(l => LanguageData.ReadProjectIds(dataDir, l.Id))
                .Distinct().Select(p => new Project { Id = p, Name = p.ToString() }).ToArray();
        }

        public User[] GetUserList() { return new User[0]; }
        public Language[] GetUserLanguageList(Guid userId) { return new Language[0]; }
        public Project[] GetUserProjectList(Guid userId) { return new Project[0]; }

        public Task<Language[]> GetLanguageListAsync() { return Task.FromResult(GetLanguageList()); }
        public Task<User[]> GetUserListAsync() { return Task.FromResult(GetUserList()); }
        public Task<Directory[]> GetDirectoryListAsync() { return Task.FromResult(GetDirectoryList()); }
        public Task<Project[]> GetProjectListAsync() { return Task.FromResult(GetProjectList()); }
        public Task<ProjectData> GetLanguageAsync(Guid projectId, Guid languageId) { return Task.FromResult(GetLanguage(projectId, languageId)); }
        public Task<Language[]> GetUserLanguageListAsync(Guid userId) { return Task.FromResult(GetUserLanguageList(userId)); }
        public Task<Project[]> GetUserProjectListAsync(Guid userId) { return Task.FromResult(GetUserProjectList(userId)); }
    }
}
