/*
 * Describes how a toast looks: text colour, icon colour, an icon path string and an optional
 * timeout. The constructor is private, so instances come only from the five preset properties and
 * from With. Each preset read builds a new object. Warning and Error share the warning-triangle
 * icon and differ only in colours.
 */
using System;
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.Common.Styles
{
    public class ToastStyle
    {
        /// <summary>
        /// Unlike the get-only properties, this is a public field and can be changed after
        /// construction. Since every preset read is a new object, changing it on one toast style
        /// does not affect later reads. Only Warning sets it, to 10 seconds; every other preset
        /// leaves it null.
        /// </summary>
        public TimeSpan? Timeout = null;
        
        public Color TextColor { get; }
        public Color IconColor { get; }
        public string IconPath { get; }

        ToastStyle(Color textColor, Color iconColor, string iconPath, TimeSpan? timeout = null)
        {
            TextColor = textColor;
            IconColor = iconColor;
            IconPath = iconPath;
            Timeout = timeout;
        }

        public static ToastStyle Success => new ToastStyle(
            textColor: Consts.Colors.Design3.Toast.Text.Positive,
            iconColor: Consts.Colors.Design3.Toast.Icon.Positive,
            iconPath: "Images/Vector/icon-yes"
        );
        
        public static ToastStyle Info => new ToastStyle(
            textColor: Consts.Colors.Design3.Toast.Text.Informative,
            iconColor: Consts.Colors.Design3.Toast.Icon.Informative,
            iconPath: "Images/Vector/icon-info-circle"
        );
        
        public static ToastStyle Warning => new ToastStyle(
            textColor: Consts.Colors.Design3.Toast.Text.Warning,
            iconColor: Consts.Colors.Design3.Toast.Icon.Warning,
            iconPath: "Images/Vector/icon-warning-triangle",
            timeout: TimeSpan.FromSeconds(10)
        );

        public static ToastStyle Error => new ToastStyle(
            textColor: Consts.Colors.Design3.Toast.Text.Negative,
            iconColor: Consts.Colors.Design3.Toast.Icon.Negative,
            iconPath: "Images/Vector/icon-warning-triangle"
        );

        public static ToastStyle Update => new ToastStyle(
            textColor: Consts.Colors.Design3.Toast.Text.Default,
            iconColor: Consts.Colors.Design3.Toast.Icon.Active,
            iconPath: "Images/Vector/icon-download"
        );
        
        /// <summary>
        /// Null arguments keep the current values, so With cannot clear IconPath. For example,
        /// Info.With(iconPath: "Images/Vector/icon-yes") keeps the Informative colours and swaps
        /// only the icon.
        /// </summary>
        public ToastStyle With(
            Color? textColor = null,
            Color? iconColor = null,
            string iconPath = null
        )
        {
            return new ToastStyle(
                textColor: textColor ?? TextColor,
                iconColor: iconColor ?? IconColor,
                iconPath: iconPath ?? IconPath
            );
        }
    }
}
