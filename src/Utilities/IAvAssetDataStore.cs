/*
 * Local storage contract for downloaded video and audio assets. Getters take an id and channel,
 * plus a VideoAssetType for video. Save and delete also take the asset and its file path and
 * complete with Unit.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Reactive;
using Utilities;

namespace Utilities
{
    public interface IAvAssetDataStore
    {
        IObservable<VideoAsset> getVideoAsset(string id, string channelId, VideoAssetType contentType);
        IObservable<AudioAsset> getAudioAsset(string id, string channelId);
        IObservable<Unit> saveVideoAsset(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType contentType);
        IObservable<Unit> saveAudioAsset(AudioAsset asset, string id, string channelId, string filePath);
        IObservable<Unit> DeleteVideoAsset(VideoAsset asset, string id, string channelId, string filePath, VideoAssetType contentType);
        IObservable<Unit> DeleteAudioAsset(AudioAsset asset, string id, string channelId, string filePath);
        IObservable<Unit> DeleteAllAssets();
        /// <summary>
        /// These two list local records as VideoAssetLocal and AudioAssetLocal, not as the
        /// VideoAsset and AudioAsset types the getters return.
        /// </summary>
        IObservable<List<VideoAssetLocal>> GetAllDownloadedVideoAssets();
        IObservable<List<AudioAssetLocal>> GetAllDownloadedAudioAssets();


    }
}
