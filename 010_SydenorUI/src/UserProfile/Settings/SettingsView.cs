/*
 * Builds the personal data panel: a title, a separator and six setting rows stacked in a fixed
 * order, and sizes its own height from the rows. The controller added in Awake fills the rows
 * through the Set methods, which turn profile values into display text: weight in kilograms,
 * height in centimeters, the birth date and the gender. The weight, FTP and gender rows are
 * exposed so the controller can make them editable. SetupNavigation links every row, and the edit
 * controls of those three, into a directional graph that exits through the given up and left
 * nodes.
 */
using Sydenor.Backend.Utils;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Common.Factories;
using Sydenor.UI.Common.Navigation;
using Sydenor.UI.Common.Styles;
using PeldaRia.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using Sydenor.Backend.Translation;
using PeldaRia.Utils.Units;
using Sydenor.Backend.User;

namespace Sydenor.UI.UserProfile.Settings
{
    public class SettingsView : UIView
    {
        private const float ReferenceWidth = 976f;
        private const float SettingsItemsTop = 104f;

        private UILabel titleLabel;
        private UIView separatorView;

        private List<SettingsItem> settingsItems;
        private SettingsItem usernameItem;
        private SettingsItem dateOfBirthItem;
        private SettingsItem heightItem;

        public SettingsItem FtpItem { get; private set; }
        public SettingsItem WeightItem { get; private set; }
        public SettingsGenderItem GenderItem { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // Every view gets its controller here; the controller's Awake finds this view with
            // GetComponent.
            AddComponent<SettingsViewController>();
        }

        protected override void Initialize()
        {
            base.Initialize();

            titleLabel = LabelFactory.Design3.Create(transform, "titleLabel"
                , LabelStyles.Uppercase24, Colors.Design3.Text.Default, I18n.Other.Get("personalData", true));

            separatorView = Create<UIView>(transform);
            separatorView.name = "separatorView";
            separatorView.Height = 2;
            separatorView.BackgroundColor = Colors.Design3.Border.Secondary;

            usernameItem = CreateSettingsItem(I18n.Other.Get("profileUsername", true));
            usernameItem.name = "usernameItem";
            dateOfBirthItem = CreateSettingsItem(I18n.Other.Get("profileDateOfBirth", true));
            dateOfBirthItem.name = "dateOfBirthItem";
            GenderItem = CreateGenderSettingsItem(I18n.Other.Get("profileGender", true));
            GenderItem.name = "GenderItem";
            WeightItem = CreateSettingsItem(I18n.Other.Get("profileWeight", true));
            WeightItem.name = "WeightItem";
            heightItem = CreateSettingsItem(I18n.Other.Get("profileHeight", true));
            heightItem.name = "heightItem";
            FtpItem = CreateSettingsItem(I18n.Other.Get("profileFtp", true));
            FtpItem.name = "FtpItem";

            // Top-to-bottom order is FTP, weight, gender, date of birth, height, username.
            // LayoutChildren and SetPreferredHeight both walk this list, so it must exist before
            // SetPreferredHeight runs.
            settingsItems = new List<SettingsItem> { FtpItem, WeightItem, GenderItem, dateOfBirthItem, heightItem, usernameItem};

            Width = ReferenceWidth;
            SetPreferredHeight();
        }

        public void SetUserName(string username)
        {
            usernameItem.SetValue(username);
        }

        public void SetDateOfBirth(DateTime date)
        {
            // A default DateTime stands for a missing birth date and shows the translated not-set
            // text. Other dates use the current culture's short date format.
            if (date != default)
            {
                dateOfBirthItem.SetValue(date.ToShortDateString());
            }
            else
            {
                dateOfBirthItem.SetValue(I18n.Other.Get("profileDateOfBirthNotSet", true));
            }
        }

        public void SetGender(UserGender gender)
        {
            // Any value other than Male or Female shows a dash.
            var genderString = "-";
            if (gender == UserGender.Male)
            {
                genderString = I18n.Other.Get("userProfileGenderMale", true);
            }
            else if (gender == UserGender.Female)
            {
                genderString = I18n.Other.Get("userProfileGenderFemale", true);
            }
            GenderItem.SetValue(genderString);
        }

        public void SetWeight(double kilograms, UnitSystem unitSystem)
        {
            var weightString = Units.FormatWeight(kilograms, unitSystem);
            WeightItem.SetValue(weightString);
        }

        public void SetHeight(double centimeters, UnitSystem unitSystem)
        {
            // Height arrives in centimeters and is converted to meters before formatting, so 180
            // is passed as 1.8.
            var heightString = Units.FormatHeight(UnitConverter.ConvertLength(centimeters, Unit.Centimeter, Unit.Meter), unitSystem);
            heightItem.SetValue(heightString);
        }

        public void SetFtp(int ftp)
        {
            FtpItem.SetValue(ftp.ToString());
        }

        public void SetPreferredHeight()
        {
            // Adds the fixed top area to each row's height; if all six rows keep their 104 height,
            // the result is 104 + 6 × 104 = 728. The fixed 104 does not follow the title and
            // separator positions computed in LayoutChildren.
            float height = SettingsItemsTop;
            foreach(var item in settingsItems)
            {
                height += item.Height;
            }

            Height = height;
        }

        private SettingsItem CreateSettingsItem(string title)
        {
            var settingsItem = Create<SettingsItem>(transform, "item");
            settingsItem.SetTitle(title);
            return settingsItem;
        }

        private SettingsGenderItem CreateGenderSettingsItem(string title)
        {
            var settingsItem = Create<SettingsGenderItem>(transform, "item");
            settingsItem.SetTitle(title);
            return settingsItem;
        }

        public Node.NavBox GetBorderNodes(UINavigation navigation)
        {
            // Registers the FTP row, the top row in layout, and returns it as the NavBox's only
            // non-null entry.
            var left = navigation.Add(FtpItem.ButtonComponent);
            return new Node.NavBox(left, null, null, null);
        }

        public void SetupNavigation(UINavigation navigation, Node up, Node down, Node left)
        {
            // Each row's button becomes a node. The weight, FTP and gender rows also get nodes for
            // their edit controls below.
            var usernameNode = navigation.Add(usernameItem.ButtonComponent);
            var dateOfBirthNode = navigation.Add(dateOfBirthItem.ButtonComponent);
            var genderNode = navigation.Add(GenderItem.ButtonComponent);
            var weightNode = navigation.Add(WeightItem.ButtonComponent);
            var heightNode = navigation.Add(heightItem.ButtonComponent);
            var ftpNode = navigation.Add(FtpItem.ButtonComponent);

            var weightInputNode = navigation.Add(WeightItem.EditField.InputFieldComponent);
            var weightSaveNode = navigation.Add(WeightItem.SaveButton.ButtonComponent);

            var ftpInputNode = navigation.Add(FtpItem.EditField.InputFieldComponent);
            var ftpSaveNode = navigation.Add(FtpItem.SaveButton.ButtonComponent);

            var genderPickerNode = navigation.Add(GenderItem.Dropdown.ButtonComponent);
            var genderSaveNode = navigation.Add(GenderItem.SaveButton.ButtonComponent);

            // Inside an edit, left and right move between the field and its save button. Up and
            // down leave to the neighbouring row buttons in layout order.
            weightInputNode
                .Down(genderNode)
                .Up(ftpNode)
                .Right(weightSaveNode);

            weightSaveNode
                .Down(genderNode)
                .Up(ftpNode)
                .Left(weightInputNode);

            ftpInputNode
                .Down(weightNode)
                .Up(up)
                .Right(ftpSaveNode);

            ftpSaveNode
                .Down(weightNode)
                .Up(up)
                .Left(ftpInputNode);

            // The gender picker moves down to the date of birth row; the gender save button has no
            // down link.
            genderPickerNode
                .Up(weightNode)
                .Right(genderSaveNode)
                .Down(dateOfBirthNode);

            genderSaveNode
                .Up(weightNode)
                .Left(genderPickerNode);

            // Row buttons form a vertical chain in layout order, each with Left going to the given
            // left node. The FTP row's Up leaves through the given up node, and the username row,
            // last in the list, has no down link.
            ftpNode
                .Left(left)
                .Down(weightNode)
                .Up(up);

            weightNode
                .Left(left)
                .Down(genderNode)
                .Up(ftpNode);

            genderNode
                .Left(left)
                .Down(dateOfBirthNode)
                .Up(weightNode);

            dateOfBirthNode
                .Left(left)
                .Up(genderNode)
                .Down(heightNode);

            heightNode
                .Left(left)
                .Down(usernameNode)
                .Up(dateOfBirthNode);

            usernameNode
                .Left(left)
                .Up(heightNode);
        }

        protected override void LayoutChildren()
        {
            base.LayoutChildren();

            titleLabel.TrimSize();
            titleLabel.Width = Width;

            separatorView.Width = Width;
            // The separator sits 40 units below the trimmed title. Rows stack from its bottom
            // edge, each starting where the previous one ends; with the separator ending at 80 and
            // rows of 104, the second row starts at 184.
            separatorView.Top = titleLabel.Bottom + 40;

            float top = separatorView.Bottom;
            foreach(var item in settingsItems)
            {
                item.Width = Width;
                item.Top = top;
                top = item.Bottom;
            }
        }
    }
}
