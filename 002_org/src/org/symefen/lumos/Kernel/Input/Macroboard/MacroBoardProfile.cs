/*
 * Defines the event arguments that carry profile changes, and the profile contract a GUI reads.
 * Each argument type builds on the one before it: first a profile, then a button position, then
 * either the pressed state or a new button image. A background image change carries only the
 * profile and the image. A profile exposes a grid of pressed states and per-button images,
 * addressed by x and y.
 */
using System;
using LumosLIB.GUI.Windows.PropertyGrid;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Input.Macroboard
{
    public class ProfileEventArgs : EventArgs
    {
        /// <summary>
        /// The field is readonly, so the profile is fixed when the arguments are built and handlers
        /// cannot swap it.
        /// </summary>
        public readonly IGUIMacroBoardProfile Profile;

        public ProfileEventArgs(IGUIMacroBoardProfile profile)
        {
            Profile = profile;
        }
    }

    public class ProfileButtonEventArgs : ProfileEventArgs
    {
        /// <summary>
        /// Position of the affected button within the profile's Width by Height grid.
        /// </summary>
        public readonly uint X, Y;

        public ProfileButtonEventArgs(IGUIMacroBoardProfile profile, uint x, uint y) :
            base(profile)
        {
            X = x;
            Y = y;
        }
    }

    public class ProfileButtonPressedEventArgs : ProfileButtonEventArgs
    {
        public readonly bool Pressed;

        public ProfileButtonPressedEventArgs(IGUIMacroBoardProfile profile, uint x, uint y, bool pressed) :
            base(profile, x, y)
        {
            Pressed = pressed;
        }     
    }

    public class ProfileButtonImageEventArgs : ProfileButtonEventArgs
    {
        public readonly SerializableBitmap Image;

        public ProfileButtonImageEventArgs(IGUIMacroBoardProfile profile, uint x, uint y, SerializableBitmap image) :
            base(profile, x, y)
        {
            Image = image;
        }
    }

    public class ProfileBackgroundImageEventArgs : ProfileEventArgs
    {
        public readonly SerializableBitmap Image;

        public ProfileBackgroundImageEventArgs(IGUIMacroBoardProfile profile, SerializableBitmap image) :
            base(profile)
        {
            Image = image;
        }
    }

    public interface IGUIMacroBoardProfile : ILookupable, IDisposable
    {
        event EventHandler<ProfileButtonPressedEventArgs> PressedChanged;
        event EventHandler<ProfileButtonImageEventArgs> ImageChanged;

        string ID { get; }
        uint Number { get; set;  }
        string Name { get; set; }
        uint Width { get; }
        uint Height { get; }
        bool[,] Pressed { get; }
        SerializableBitmap BackgroundImage { get; }

        /// <summary>
        /// Returns the image for the button at position x, y; the matching SetButtonPressed updates
        /// that button's pressed state.
        /// </summary>
        SerializableBitmap GetButtonImage(uint x, uint y);
        void SetButtonPressed(uint x, uint y, bool pressed);
    }
}
