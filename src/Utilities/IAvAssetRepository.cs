/*
 * Repository contract for video and audio assets. The get methods take a profile and the device
 * details that IDeviceInfo reports: whether the device runs Android, the OS version and, for video
 * only, a Firebase token. The GetLocal variants take the same keys as IAvAssetDataStore's getters:
 * id, channel and, for video, content type.
 */
using System;
using System.Reactive;
using Utilities;


namespace Utilities
{
    public interface IAvAssetRepository
    {
        IObservable<Unit> saveVideoAsset(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType contentType);
        IObservable<Unit> saveAudioAsset(AudioAsset asset, string id, string channelId, string filePath);
        IObservable<Unit> DeleteVideoAsset(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType contentType);
        IObservable<Unit> DeleteAudioAsset(AudioAsset asset, string id, string channelId, string filePath);
        IObservable<Unit> DeleteAllAssets();
        /// <summary>
        /// firebaseToken is optional; callers that leave it out pass null.
        /// </summary>
        IObservable<VideoAsset> getVideoAsset(string id, string channelId, string profileId, VideoAssetType contentType, bool isAndroid, string osVersion, string firebaseToken = null);
        IObservable<AudioAsset> getAudioAsset(string id, string channelId, string profileId, bool isAndroid, string osVersion);

        IObservable<VideoAsset> GetLocalVideoAsset(string id, string channelId, VideoAssetType contentType);
        IObservable<AudioAsset> GetLocalAudioAsset(string id, string channelId);
    }
}
