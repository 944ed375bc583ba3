/*
 * Keeps favorite meshnet peers in a repository and mirrors them onto the shared device model list
 * as IsFavorite flags. Set stores the valid selected devices and then resyncs the flags.
 * GetFavoritePeers resyncs first and then returns the flagged valid devices. Every resync clears
 * all flags, re-flags valid devices whose identifier is stored, and writes the flagged non-empty
 * devices back to the repository.
 */
using System;
using System.Linq;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces.DashboardOld;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Shared;

namespace LorbeRel.Application.UIServices.Dashboards
{
    public class FavoriteMeshnetPeersManger : IFavoriteMeshnetPeersManger
    {
        private readonly IFavoritePeersRepository _favoritePeersRepository;
        private readonly MeshnetDeviceModelList _meshnetDeviceModelList;

        /// <summary>
        /// A device counts as a valid favorite only if its peer allows sending files and it has a
        /// valid IP. Set never stores invalid devices, and the resync never flags them.
        /// </summary>
        private readonly Func<MeshnetDeviceModel, bool> _validFavoriteDevice = (MeshnetDeviceModel device)
            => device.PeerAllowsSendFiles && device.HasValidIp();

        public FavoriteMeshnetPeersManger(
            IFavoritePeersRepository favoritePeersRepository,
            MeshnetDeviceModelList meshnetDeviceModelList)
        {
            _favoritePeersRepository = favoritePeersRepository;
            _meshnetDeviceModelList = meshnetDeviceModelList;
        }

        public void Set(MeshnetDeviceModel[] selectedFavorites)
        {
            MeshnetDevice[] favoritesDevices = selectedFavorites
                .Where(l => _validFavoriteDevice(l))
                .Select(l => l.Device)
                .ToArray();

            _favoritePeersRepository.StoreFavorites(favoritesDevices);

            SetFavoriteFlagForCurrentAvailablePeers();
        }

        public MeshnetDeviceModel[] GetFavoritePeers()
        {
            SetFavoriteFlagForCurrentAvailablePeers();

            return _meshnetDeviceModelList
                .Where(l => l.IsFavorite && _validFavoriteDevice(l))
                .ToArray();
        }

        private void SetFavoriteFlagForCurrentAvailablePeers()
        {
            string[] favorites = _favoritePeersRepository.GetFavoritePeersIdentifiers();

            // ToArray makes the filtered list concrete before ForEach changes IsFavorite, so the
            // flags are not changed while the Where filter is still being read.
            _meshnetDeviceModelList
                .Where(l => l.IsFavorite)
                .ToArray()
                .ForEach(l => l.IsFavorite = false);

            // Matched devices are also marked selected. Unmatched devices keep their current
            // IsSelected value.
            _meshnetDeviceModelList
                .Where(l => favorites.Contains(l.Identifier) && _validFavoriteDevice(l))
                .ToArray()
                .ForEach(
                    l =>
                    {
                        l.IsFavorite = true;
                        l.IsSelected = true;
                    });

            EnsureAvailablePeersAreStoredAsFavorites();
        }

        private void EnsureAvailablePeersAreStoredAsFavorites()
        {
            MeshnetDeviceModel[] availablePeers = _meshnetDeviceModelList
                .Where(l => !l.IsEmpty)
                .ToArray();

            // When the list holds no non-empty devices, the repository is left alone, so stored
            // favorites survive an empty list. Otherwise, stored favorites that are missing from
            // the list are dropped. Example: stored {A,B} with only A in the list leaves storage
            // at {A}.
            if (availablePeers.Any())
            {
                MeshnetDevice[] favorites = availablePeers
                    .Where(l => l.IsFavorite)
                    .Select(l => l.Device)
                    .ToArray();

                _favoritePeersRepository.StoreFavorites(favorites);
            }
        }
    }
}
