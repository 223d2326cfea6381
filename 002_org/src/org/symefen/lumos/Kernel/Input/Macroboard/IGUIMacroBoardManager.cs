/*
 * Sets out what a GUI uses to manage macro boards and their profiles. It exposes collections of
 * boards, profiles and templates, and events for boards or profiles being added, removed or
 * changed. It has calls to select, create and delete profiles. GUI boards are added and removed by
 * ID with a given width and height, apart from the kernel boards.
 */
using System;
using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    public interface IGUIMacroBoardManager : IDisposable
    {
        event EventHandler MacroBoardAdded;
        event EventHandler MacroBoardRemoved;
        event EventHandler<ProfileEventArgs> ProfileAdded;
        event EventHandler<ProfileEventArgs> ProfileRemoved;
        event EventHandler<ProfileEventArgs> ProfileChanged;
        event EventHandler SelectedProfileChanged;

        IReadOnlyCollection<IGUIMacroBoardProfile> Profiles { get; }
        IReadOnlyCollection<IGUIMacroBoardProfile> ProfileTemplates { get; }
        /// <summary>
        /// Maps each macro board ID to the profile currently selected for it.
        /// </summary>
        IReadOnlyDictionary<string, IGUIMacroBoardProfile> SelectedProfile { get; }

        IReadOnlyCollection<IGUIMacroBoard> KernelBoards { get; }
        IReadOnlyCollection<IGUIMacroBoard> GUIBoards { get; }
        IReadOnlyCollection<string> BoardIDs { get; }

        /// <summary>
        /// Takes a force flag, so a caller can ask for the selection to be applied even when
        /// nothing seems to change.
        /// </summary>
        void SelectProfile(string macroBoardID, string profileID, bool force = false);
        void AddGUIBoard(string macroBoardID, uint width, uint height);
        void RemoveGUIBoard(string macroBoardID);
        void CreateNewProfile(string templateID, string name = null);

        void CreateNewProfile(string name, uint x, uint y);

        void DeleteProfile(string id);
    }
}
