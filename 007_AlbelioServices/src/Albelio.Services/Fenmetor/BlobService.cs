using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Albelio.Core.Domain.Messages;
using Albelio.Services.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Albelio.Services.Fenmetor
{
    public class BlobService : IBlobService
    {
        private CloudBlobContainer container { get; set; }
        private string _containerName;
        private string _uri;

        public string StorageUrl
        {
            get {
                return _uri;
            }
            set
            {
                _uri = value;
            }
        }

        private ILogger log = null;

        /// <summary>Creates a service to upload, download and delete blobs</summary>
        /// <param name="logger">Default logger from Albelio.Services.Logging.ILogger</param>
        /// <param name="storageAccountName">storage account name from Azure</param>
        /// <param name="storageAccountKey">storage account key from Azure</param>
        /// <param name="containerName">container name you can create new depending on whatever whenever you call service</param>
        public BlobService(ILogger logger, string storageAccountName, string storageAccountKey, string containerName = "images")
        {
            log = logger;
            _containerName = containerName;

            container = SetUpContainer(storageAccountName, storageAccountKey);    
        }


        public BlobService(ILogger logger, string storageConnectionstring, string containerName = "images")
        {
            log = logger;
            _containerName = containerName;

            container = SetUpContainer(storageConnectionstring);
        }

        private CloudBlobContainer SetUpContainer(string connectionString)
        {
            CloudStorageAccount account = CloudStorageAccount.Parse(connectionString);
            CloudBlobClient cloudBlobClient = account.CreateCloudBlobClient();
            return cloudBlobClient.GetContainerReference(_containerName);
        }

        private CloudBlobContainer SetUpContainer(string storageAccountName, string storageAccountKey)
        {
            string connectionString = string.Format("DefaultEndpointsProtocol=https;AccountName={0};AccountKey={1}", storageAccountName, storageAccountKey);
            CloudStorageAccount account = CloudStorageAccount.Parse(connectionString);
            CloudBlobClient cloudBlobClient = account.CreateCloudBlobClient();
            return cloudBlobClient.GetContainerReference(_containerName);
        }

        /// <summary>Create a container if not exist and configure it's permission be public</summary>
        /// <returns>the task of the creation, failing where the container cannot be created or configured</returns>
        public async Task CreateAndConfigureAsync()
        {
            try
            {
                if (await container.CreateIfNotExistsAsync())
                {
                    // Enable public access on the newly created container
                    await container.SetPermissionsAsync(
                        new BlobContainerPermissions
                        {
                            PublicAccess = BlobContainerPublicAccessType.Blob
                        });
                    log.Information("Successfully created Blob Storage  Container and made it public", null, null);
                }
            }
            catch (Exception ex)
            {
                log.Error("Failure to Create or Configure  container in Blob Storage Service", ex, null);
                throw;
            }
        }

        /// <summary>Upload a file to azure blob container, use this one if you using byte array of target file</summary>
        /// <param name="uniqueBlobName">unique blob file name, must be unique in container</param>
        /// <param name="filebinary">byte array of target files</param>
        /// <param name="mimeType">target file mime type</param>
        /// <returns>string of a file absolute url</returns>
        public string UploadAsync(string uniqueBlobName, byte[] filebinary, string mimeType)
        {
            string uri = null;
            try
            {
                CloudBlockBlob blob = container.GetBlockBlobReference(uniqueBlobName);

                // Set the blob's properties.
                if (!blob.Exists())
                {
                    blob.Properties.ContentType = mimeType;
                    blob.UploadFromByteArray(filebinary, 0, filebinary.Length);
                    uri = blob.Uri.ToString();
                }
            }
            catch (Exception ex)
            {
                log.Error("Error upload blob to storage", ex, null);
                throw;
            }
            return uri;
        }

        /// <summary>Upload a file to azure blob container, use this one if you using MemoryStream from uploaded file</summary>
        /// <param name="uniqueBlobName">unique blob file name, must be unique in container</param>
        /// <param name="memStream">stream of target file</param>
        /// <param name="mimeType">target file mime type</param>
        /// <returns>string of a file absolute url</returns>
        public string UploadAsync(string uniqueBlobName, MemoryStream memStream, string mimeType)
        {
            string uri = null;
            Stopwatch totalTime = Stopwatch.StartNew();
            try
            {
                CloudBlockBlob blob = container.GetBlockBlobReference(uniqueBlobName);

                // Set the blob's properties.
                if (!blob.Exists())
                {
                    blob.Properties.ContentType = mimeType;
                    blob.UploadFromStream(memStream);
                    uri = blob.Uri.ToString();
                }
                totalTime.Stop();

            }
            catch (Exception ex)
            {
                log.Error("Error upload blob to storage", ex, null);
                throw;
            }
            return uri;
        }


        /// <summary>Fetch image or file from blob container url</summary>
        /// <param name="uniqueBlobName">unique blob file name, must be unique in container</param>        
        /// <returns>byte array</returns>
        public byte[] LoadFromBlob(string uniqueBlobName)
        {
            CloudBlockBlob blob = container.GetBlockBlobReference(uniqueBlobName);
            if (blob.Exists())
            {
                blob.FetchAttributes();
                long fileByteLength = blob.Properties.Length;
                byte[] fileContent = new byte[fileByteLength];
                blob.DownloadToByteArray(fileContent, 0);
                return fileContent;
            }
            return new byte[0];
        }

        public bool FileExist(string uniqueBlobName)
        {
            CloudBlockBlob blob = container.GetBlockBlobReference(uniqueBlobName);
            if (blob.Exists())
                return true;
            return false;
        }

        
        /// <remarks>Rename a filename simply depends on provided parameter, it's actually copy it to a new name and delete the old one</remarks>
        /// <param name="uniqueBlobName">old file name before changing in url</param>
        /// <param name="newBlobName">new file name after changing</param>
        public void RenameBlob(string uniqueBlobName, string newBlobName)
        {
            try
            {
                CloudBlockBlob oldBlob = container.GetBlockBlobReference(uniqueBlobName);

                if (oldBlob.Exists())
                {
                    CloudBlockBlob blob = container.GetBlockBlobReference(newBlobName);
                    // Copy and source blob to destination blob
                    blob.StartCopy(oldBlob);

                    blob.FetchAttributes();
                    while (blob.CopyState != null && blob.CopyState.Status == CopyStatus.Pending)
                    {
                        blob.FetchAttributes();
                    }

                    if (blob.CopyState == null || blob.CopyState.Status == CopyStatus.Success)
                        oldBlob.Delete();
                }
            }
            catch (Exception) { }
        }

        /// <summary>Delete single item from blob storage</summary>
        /// <param name="uniqueBlobName">unique blob file name, must be unique in container</param>       
        public void DeletePhoto(string uniqueBlobName)
        {
            try
            {
                CloudBlockBlob blob = container.GetBlockBlobReference(uniqueBlobName);
                blob.DeleteIfExists();
            }
            catch (Exception ex)
            {
                log.Error("Error delete blob", ex, null);
                throw;
            }
        }

        /// <summary>Permanently delete futures BLOB by relative url</summary>
        /// <param name="filter">string keyword within blob url used for query filter</param>
        public void DeleteBlobByKeyword(string filter)
        {                        
            string tempPath = filter;
            foreach (IListBlobItem item in this.container.ListBlobs(tempPath, true, BlobListingDetails.All))
            {
                CloudBlockBlob blob = this.container.GetBlockBlobReference(((CloudBlockBlob)item).Name);
                blob.DeleteIfExists();
            }
        }

    }
}
