/*
 * Item that notifies listeners when its IsSelected flag changes; its other properties are plain
 * and raise nothing. Searches, Total_Registers and Message are required, so every object
 * initializer must set them.
 */
using System.ComponentModel;

using System.Collections.Generic;


using Microsoft.Maui;

using Microsoft.Maui.Controls;

using System.Runtime.CompilerServices;



namespace Ralbetor

{
    public class ModelItem : INotifyPropertyChanged

    {

        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)

            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));



        public bool _isSelected;

        public bool IsSelected

        {

            get => _isSelected;

            set

            {

                // The equality check keeps a repeated assignment of the same value from raising
                // the event.
                if (_isSelected != value)

                {

                    _isSelected = value;

                    OnPropertyChanged(nameof(IsSelected));

                }



            }

        }



        public List<Data> Resultado {get;set;}



        public required string Searches {get;set;}

        public required string Total_Registers {get;set;}

        public required string Message {get;set;}

        public int Selected { get; set; }

    }



}
