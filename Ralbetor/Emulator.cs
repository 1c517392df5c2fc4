/*
 * Decides whether the app runs on an Android emulator by comparing device facts with a fixed
 * profile. On any other platform it returns false at once. On Android it trims the manufacturer,
 * model, device name, build device, build product and the string form of the device info. It then
 * checks each of these against an expected length, and the version string against an exact value.
 */
using System;


using System.Net.Http;

using System.Runtime.CompilerServices;

using System.Text.Json;

using Microsoft.Maui.ApplicationModel;

using Microsoft.Maui.Devices;          // DeviceInfo

using Microsoft.Maui.Storage;          // Preferences, SecureStorage

namespace Ralbetor;

public static class Emulator

{

    public static bool IsEmuladorAndroid()

    {

        if (DeviceInfo.Platform != DevicePlatform.Android)

            return false;

        

        var fabricante = DeviceInfo.Manufacturer?.Trim();

        var modelo = DeviceInfo.Model?.Trim();

        var dispositivo = DeviceInfo.Name?.Trim();

        var producto = Android.OS.Build.Device?.Trim();

        var producto2 = Android.OS.Build.Product?.Trim();

        var identifier = DeviceInfo.Current.ToString()?.Trim();



        var version = DeviceInfo.VersionString?.Trim();



        // Every condition must hold. A null value fails its length test because a null-conditional
        // Length is null, which never equals a number.
        if ((fabricante?.Length == 15) && (modelo?.Length == 7) && (dispositivo?.Length == 8) && (version ==

        "14") && (producto?.Length == 8) && (producto2?.Length == 8) && (identifier?.Length == 10))

            return true;

            

        return false;

        

    }

}
