// Stand-in for the closed analytics library: see the README.
using System;
using System.IO;

namespace SpecFlow.Plus.Shared.Services.Analytics.SpecFlowUserId
{
    /// <summary>
    /// Keeps one id per user in a file under the user's application-data folder, made on first
    /// use, so it stays the same from run to run.
    /// </summary>
    public class FileSpecFlowUserIdStore : ISpecFlowUserIdStore
    {
        private static readonly string UserIdFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
            "LivingDoc",
            "userid");

        public string GetUserId()
        {
            if (File.Exists(UserIdFilePath))
            {
                return File.ReadAllText(UserIdFilePath).Trim();
            }

            var userId = Guid.NewGuid().ToString();
            Directory.CreateDirectory(Path.GetDirectoryName(UserIdFilePath));
            File.WriteAllText(UserIdFilePath, userId);
            return userId;
        }
    }
}
