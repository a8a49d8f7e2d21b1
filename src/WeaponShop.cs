/*
 * Runs a ten-slot shop in which the player pages through weapons and special items, sees each
 * item's stats and price, and buys the selected one. Each slot holds a type code: codes below 1000
 * are bullet weapon types and are turned into a temporary Bullet to read sprite, name and stats,
 * while codes from 1000 up are Shop_Special_Item values handled by switch statements. Update
 * recomputes the selected item's stats text and every slot's locked flag from the player's weapon,
 * shield and cash. PurchaseItem relies on those flags, so Update should run after the player's
 * state changes. Draw renders the screen scaled to the safe area and caches the sprites of the
 * player's current weapon and shield, which PurchaseItem clears after a purchase so Draw looks
 * them up again.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace RocketXNA
{
    class WeaponShop
    {
        //Weapons and shields
        public enum Shop_Special_Item {
            /// <summary>
            /// Special codes start at 1000, so each check of a type code against 1000 tells them
            /// apart from weapon codes.
            /// </summary>
            Shield_Weak = 1000,
            Shield_Medium = 1001,
            Shield_Strong = 1002,
            Extra_Ship = 1003,
            Weapon_Energy = 1004
        }

        //indicates the current item being looked at in the shop
        public int curSelection;
        /// <summary>
        /// Parallel arrays indexed by shop slot, each sized in the constructor to the same slot
        /// count.
        /// </summary>
        private Vector2[] shopSelectionPosition;
        /// <summary>
        /// Written by Update for every slot; PurchaseItem refuses a slot whose flag is true.
        /// </summary>
        private bool[] shopSelectionLocked;
        /// <summary>
        /// Indices into the sprites list passed to Draw, filled by refreshTextureRefs.
        /// </summary>
        private int[] shopSelectionsTextures;
        private string[] shopSelectionName;
        /// <summary>
        /// moneyRed and moneySpend are countdown timers: PurchaseItem sets one to 0.3, Update
        /// lowers it by 0.5 times elapsed, so it lasts 0.6 units of elapsed time, and Draw tints
        /// the cash while it is above zero.
        /// </summary>
        private float moneyRed;
        private float moneySpend;

        //Value corresponds to respective value of the Weapon_Type enum in the Bullet class
        private int[] shopSelectionType;
        /// <summary>
        /// Setting new type codes rebuilds the sprite and name caches; the new array must be no
        /// longer than the texture and name arrays made in the constructor.
        /// </summary>
        public int[] ShopSelectionType
        {
            get { return shopSelectionType; }
            set 
            {
                shopSelectionType = value;
                refreshTextureRefs();
                refreshWeaponNames();
            }
        }

        //sprites of the player's current weapon and shield, reset after a purchase
        private int weaponSpriteRef = -1;
        /// <summary>
        /// -1 means not yet resolved; Draw resolves it from player.currentShield and keeps it until
        /// PurchaseItem resets it.
        /// </summary>
        private int shieldSpriteRef = -1;

        //cost of each item (set in contructor)
        public int[] shopSelectionCost;
        /// <summary>
        /// New costs take effect on the next Update, which recomputes the locked flags from them.
        /// </summary>
        public int[] ShopSelectionCost
        {
            get { return shopSelectionCost; }
            set { shopSelectionCost = value; }
        }

        private Vector2 scale = new Vector2(1.0f, 1.0f);

        /// <summary>
        /// Built by Update for the selected slot and drawn by Draw; empty until the first Update.
        /// </summary>
        private string curSelectionStats = "";

        //straightforward
        public WeaponShop(Rectangle safeBounds)
        {
            // Scale factors relative to an 853 by 480 layout; a 1280 by 720 safe area gives about
            // 1.5 on both axes.
            Vector2 scale = new Vector2((float)safeBounds.Width / 853, (float)safeBounds.Height / 480);
            // Ten slots, matching the ten type codes and ten costs assigned in the loop.
            int numSelections = 10;

            shopSelectionsTextures = new int[numSelections];
            
            shopSelectionPosition = new Vector2[numSelections];
            shopSelectionName = new string[numSelections];
            shopSelectionLocked = new bool[numSelections];

            shopSelectionCost = new int[numSelections];
            shopSelectionType = new int[numSelections];
            
            for (int i = 0; i < numSelections; i++)
            {
                shopSelectionPosition[i] = new Vector2(((safeBounds.Width / 2) * (i + 1)) * scale.X + safeBounds.X, ((safeBounds.Width / 2) * (i + 1)) * scale.Y + safeBounds.Y);

                //Value corresponds to respective value of the Weapon_Type enum in the Bullet class
                ShopSelectionType = new int[] { 14, 1, 2, 4, 11,
                /*Custom items*/(int)Shop_Special_Item.Weapon_Energy, (int)Shop_Special_Item.Shield_Weak, (int)Shop_Special_Item.Shield_Medium, (int)Shop_Special_Item.Shield_Strong, (int)Shop_Special_Item.Extra_Ship
                };


               // Prices line up by index with the type codes: 500 for code 14 up to 750 for the
               // extra ship.
               ShopSelectionCost = new int[] { 500, 1000, 3000, 6000, 8000,
                                               /*Custom item energy*/550, 1500, 2500, 3500, 750 
                                };
            }

            // Builds the sprite and name caches for the type codes now set.
            refreshTextureRefs();
            refreshWeaponNames();

        }

        //straightforward
        public void Update(float elapsed, Player player)
        {
            // Counts down the red flash of a refused purchase; it may end slightly below zero,
            // which Draw treats as zero.
            if (moneyRed > 0)
            {
                moneyRed -= 0.5f * elapsed;
            }

            // The green flash of a completed purchase counts down the same way.
            if (moneySpend > 0)
            {
                moneySpend -= 0.5f * elapsed;
            }

            // Codes below 1000 are bullet types; the byte cast keeps only the low eight bits, so
            // weapon codes must lie between 0 and 255.
            if (shopSelectionType[curSelection] < 1000)
            {
                //Generate the current Bullet object type set at Shop_Selection_Type[curSelection]
                Bullet bullet = new Bullet((byte)shopSelectionType[curSelection], Bullet.bullet_owner.player);
                curSelectionStats = "(Atp: " + bullet.Strength + "  " +
                                     "Spd: " + bullet.Speed + " " +
                                     "Energy: " + bullet.energyNeeded;
            }
            else
            {
                // A special code outside the five listed leaves the previous stats text in place.
                switch (shopSelectionType[curSelection])
                {
                    case (int)Shop_Special_Item.Shield_Weak: curSelectionStats = "Dfp: " + 55;
                        break;
                    case (int)Shop_Special_Item.Shield_Medium: curSelectionStats = "Dfp: " + 75;
                        break;
                    case (int)Shop_Special_Item.Shield_Strong: curSelectionStats = "Dfp: " + 85;
                        break;
                    case (int)Shop_Special_Item.Extra_Ship: curSelectionStats = "Extra ship";
                        break;
                    case (int)Shop_Special_Item.Weapon_Energy: curSelectionStats = "Energy: +500";
                        break;
                }
            }

            //Check every item in the shop
            for (int i = 0; i < shopSelectionCost.Length; i++)
            {
                //Lock item if it matchs the player's current weapon or shield (concerns weapons and shiled only) or
                //if the player cannot afford the item
                if (shopSelectionType[i] < 1000)
                {
                    // A weapon is locked when it is the one the player already holds or costs more
                    // than the player's cash; cash equal to the price is enough.
                    if (player.currentWeapon == shopSelectionType[i] || shopSelectionCost[i] > player.Cash)
                    {
                        shopSelectionLocked[i] = true;
                    }
                    else
                    {
                        shopSelectionLocked[i] = false;
                    }
                }
                else
                {
                    //Locked if player already has same shield
                    switch (shopSelectionType[i])
                    {
                        case (int)Shop_Special_Item.Shield_Weak:
                            // Shield levels are cumulative: with shield 2 the weak and medium
                            // shields are locked and only the strong one remains, if affordable.
                            if(player.currentShield >= 1 || shopSelectionCost[i] > player.Cash)
                            {
                                shopSelectionLocked[i] = true;
                            }
                            else
                            {
                                shopSelectionLocked[i] = false;
                            }
                            break;
                        case (int)Shop_Special_Item.Shield_Medium:
                            if (player.currentShield >= 2 || shopSelectionCost[i] > player.Cash)
                            {
                                shopSelectionLocked[i] = true;
                            }
                            else
                            {
                                shopSelectionLocked[i] = false;
                            }
                            break;
                        case (int)Shop_Special_Item.Shield_Strong:
                            if (player.currentShield >= 3 || shopSelectionCost[i] > player.Cash)
                            {
                                shopSelectionLocked[i] = true;
                            }
                            else
                            {
                                shopSelectionLocked[i] = false;
                            }
                            break;
                        // Extra ship and weapon energy can be bought repeatedly, so only cash
                        // decides.
                        default:
                            if (shopSelectionCost[i] > player.Cash)
                            {
                                shopSelectionLocked[i] = true;
                            }
                            else
                            {
                                shopSelectionLocked[i] = false;
                            }
                            break;
                    }

                }
            }


        }

        //straightforward
        public void Draw(SpriteBatch sb, Texture2D background, SpriteFont font, Rectangle safeBounds, Player player, List<Sprite> sprites)
        {
            Vector2 imagePos = default(Vector2);
            // Same 853 by 480 scaling as the constructor, recomputed each frame from the bounds
            // passed in.
            Vector2 scale = new Vector2((float)safeBounds.Width / 853, (float)safeBounds.Height / 480);

            sb.Draw(background, safeBounds, Color.White);

            //consider size of image
            float x = (safeBounds.Width / 2 + safeBounds.X) - (96 * scale.X) / 2;
            // Centres a scaled 96 by 288 area in the safe bounds; for an 853 by 480 area at offset
            // zero this gives x 378, y 96.
            float y = (safeBounds.Height / 2 + safeBounds.Y) - (288 * scale.Y) / 2;

            imagePos = new Vector2(x, y);

            // Sprite 63 is drawn mirrored on the left only when an earlier slot exists; these
            // offsets and its 302 by 190 size are not scaled.
            if (curSelection > 0)
            {
                x = (safeBounds.Width / 2 + safeBounds.X) - 424;
                y = (safeBounds.Height / 2 + safeBounds.Y) - 192;

                imagePos = new Vector2(x,y);
                sb.Draw(sprites[63].texture, new Rectangle((int)imagePos.X, (int)imagePos.Y, 302, 190),
                        new Rectangle(0, 0, 302, 190), Color.White, 0, new Vector2(), SpriteEffects.FlipHorizontally, 0f);
            }

            // The unmirrored copy on the right appears only when a later slot exists.
            if (curSelection < shopSelectionType.Length - 1)
            {
                x = (safeBounds.Width / 2 + safeBounds.X) + 128;
                y = (safeBounds.Height / 2 + safeBounds.Y) - 192;

                imagePos = new Vector2(x, y);
                sb.Draw(sprites[63].texture, new Rectangle((int)imagePos.X, (int)imagePos.Y, 302, 190),
                        Color.White);
            }

            x = (safeBounds.Width / 2 + safeBounds.X) - (96 * scale.X) / 2;
            y = (safeBounds.Height / 2 + safeBounds.Y) - (288 * scale.Y) / 2;

            imagePos = new Vector2(x, y);
            // The selected item's sprite is drawn at 96 by 96 scaled, at the centred position
            // computed again because the side drawings overwrote imagePos.
            sb.Draw(sprites[shopSelectionsTextures[curSelection]].texture, new Rectangle((int)imagePos.X, (int)imagePos.Y, (int)(96 * scale.X), (int)(96 * scale.Y)), Color.White);

            // Repeats Update's lock rules for the selected slot directly from the player's state,
            // and overlays sprite 23 when any of them holds.
            if ((player.Cash < shopSelectionCost[curSelection]) || (player.currentWeapon == shopSelectionType[curSelection]) ||
                (player.currentShield >= 1 && shopSelectionType[curSelection] == (int)Shop_Special_Item.Shield_Weak) ||
                (player.currentShield >= 2 && shopSelectionType[curSelection] == (int)Shop_Special_Item.Shield_Medium) ||
                (player.currentShield >= 3 && shopSelectionType[curSelection] == (int)Shop_Special_Item.Shield_Strong))
            {
                sb.Draw(sprites[23].texture, new Rectangle((int)(imagePos.X - 13.5f * scale.X), (int)(imagePos.Y - 4 * scale.X), 
                        (int)(127 * scale.X), (int)(127 * scale.Y)), Color.White);
            }
            
            // Green from a recent purchase wins over red from a refused one when both timers are
            // running.
            Color cashColor = moneyRed > 0 ? Color.Red : Color.LightBlue;

            if (moneySpend > 0) cashColor = Color.LightGreen;

            // Cash is drawn twice: a black copy one scaled unit up and left of the coloured one,
            // giving it a shadow.
            sb.DrawString(font, "$" + player.Cash, new Vector2(645 * scale.X + safeBounds.X, 13 * scale.Y + safeBounds.Y), Color.Black, 0,
                          new Vector2(), RocketXNA.textscale, SpriteEffects.None, 0);
            sb.DrawString(font, "$" + player.Cash, new Vector2(646 * scale.X + safeBounds.X, 14 * scale.Y + safeBounds.Y), cashColor, 0,
                          new Vector2(), RocketXNA.textscale, SpriteEffects.None, 0);

            Vector2 origin = font.MeasureString("") * new Vector2(0.5f,0.5f);
            float size = 1.5f;

            // Half the measured size as origin centres the name on the middle of the safe width;
            // the black copy two pixels up and left is its shadow.
            origin = font.MeasureString(shopSelectionName[curSelection]) * new Vector2(0.5f, 0.5f);
            sb.DrawString(font, shopSelectionName[curSelection], new Vector2(safeBounds.X + safeBounds.Width / 2, 240 * scale.Y + safeBounds.Y) + new Vector2(-2, -2), Color.Black, 0,
                          origin, size, SpriteEffects.None, 0);

            sb.DrawString(font, shopSelectionName[curSelection], new Vector2(safeBounds.X + safeBounds.Width / 2, 240 * scale.Y + safeBounds.Y), Color.Aqua, 0,
                          origin, size, SpriteEffects.None, 0);

            size = 1.5f;

            // Price in the form ($500), centred 32 scaled units below the vertical middle of the
            // safe area.
            origin = font.MeasureString("(" + "$" + shopSelectionCost[curSelection] + ")") * new Vector2(0.5f, 0.5f);
            sb.DrawString(font, "(" + "$" + shopSelectionCost[curSelection] + ")", new Vector2(safeBounds.X + safeBounds.Width / 2, scale.Y * 32 + safeBounds.Y + safeBounds.Height / 2) + new Vector2(-2, -2), Color.Black, 0,
                          origin, size, SpriteEffects.None, 0);

            sb.DrawString(font, "(" + "$" + shopSelectionCost[curSelection] + ")", new Vector2(safeBounds.X + safeBounds.Width / 2, scale.Y * 32 + safeBounds.Y + safeBounds.Height / 2), Color.LimeGreen, 0,
                          origin, size, SpriteEffects.None, 0);

                         
            // A zero origin left-aligns the stats text 32 pixels in from the safe area's left
            // edge; it is yellow when affordable and red otherwise.
            origin = new Vector2();
            sb.DrawString(font, curSelectionStats, new Vector2(safeBounds.Left + 32, 441 * scale.Y + (safeBounds.Y - 32)) + new Vector2(-2, -2), Color.Black, 0,
                          origin, size, SpriteEffects.None, 0);
            sb.DrawString(font, curSelectionStats, new Vector2(safeBounds.Left + 32, 441 * scale.Y + (safeBounds.Y - 32)),
                          player.Cash >= shopSelectionCost[curSelection] ? Color.Yellow : Color.Red, 0,
                          origin, size, SpriteEffects.None, 0);


            // The current weapon's sprite is looked up once and cached; a currentWeapon of -1 uses
            // sprite 61.
            if (weaponSpriteRef == -1)
            {
                if (player.currentWeapon == -1)
                {
                    weaponSpriteRef = 61;
                }
                else
                {
                    Bullet b = new Bullet((byte)player.currentWeapon, Bullet.bullet_owner.player);
                    weaponSpriteRef = b.SpriteRef;
                }
            }

            imagePos = new Vector2(755 * scale.X + safeBounds.X, 245 * scale.Y + safeBounds.Y);
            sb.Draw(sprites[weaponSpriteRef].texture, new Rectangle((int)imagePos.X, (int)imagePos.Y, (int)(64 * scale.X), (int)(64 * scale.Y)), Color.White);

            // Shield levels 1 to 3 use sprites 24 to 26, the same ones the shop shows for the
            // shield items; level 0 uses sprite 61.
            if (shieldSpriteRef == -1)
            {
                if (player.currentShield == 0)
                {
                    shieldSpriteRef = 61;
                }
                else
                {
                    switch (player.currentShield)
                    {
                        case 1: shieldSpriteRef = 24;
                            break;
                        case 2: shieldSpriteRef = 25;
                            break;
                        case 3: shieldSpriteRef = 26;
                            break;

                    }
                }
            }

            imagePos = new Vector2(30 * scale.X + safeBounds.X, 245 * scale.Y + safeBounds.Y);
            sb.Draw(sprites[shieldSpriteRef].texture, new Rectangle((int)imagePos.X, (int)imagePos.Y, (int)(64 * scale.X), (int)(64 * scale.Y)), Color.White);            
        }

        //does nothing if player cannot afford it or already has it
        //modifies player's current weapon if not
        public void PurchaseItem(Player player, ref SoundLIB sounds)
        {
            //if the item is a weapon
            if (shopSelectionType[curSelection] < 1000)
            {
                // Cash is checked besides the lock flag because the flag is only as current as the
                // last Update.
                if (player.Cash >= shopSelectionCost[curSelection] && shopSelectionLocked[curSelection] == false)
                {
                    if (RocketXNA.sfxON) { sounds.PlaySound("cash"); }
                    // Buying a weapon replaces the current one; resetting weaponSpriteRef makes
                    // Draw look up the new weapon's sprite.
                    player.currentWeapon = shopSelectionType[curSelection];

                    player.Cash -= shopSelectionCost[curSelection];
                    moneySpend = 0.3f;
                    weaponSpriteRef = -1;
                }
                else
                {
                    moneyRed = 0.3f;
                    if (RocketXNA.sfxON) { sounds.PlaySound("CancelPurchase"); }
                }
            }    //Dealing with shields, extra ships and weapon energy
            else
            {

                if (player.Cash >= shopSelectionCost[curSelection] && shopSelectionLocked[curSelection] == false)
                {
                    // bought stays false when the code matches no case or the shield level is
                    // already reached, so no cash is taken and no sound plays.
                    bool bought = false;

                    switch (shopSelectionType[curSelection])
                    {
                        case (int)Shop_Special_Item.Shield_Weak:
                            if (player.currentShield < 1) { player.currentShield = 1; bought = true; }
                            break;

                        case (int)Shop_Special_Item.Shield_Medium:
                            if (player.currentShield < 2) { player.currentShield = 2; bought = true; }
                            break;

                        case (int)Shop_Special_Item.Shield_Strong:
                            if (player.currentShield < 3) { player.currentShield = 3; bought = true; }
                            break;

                        case (int)Shop_Special_Item.Extra_Ship:
                            // Extra ships and weapon energy have no upper limit here.
                            player.Lives++; bought = true;
                            break;

                        case (int)Shop_Special_Item.Weapon_Energy:
                            player.weaponEnergyReserve += 500; bought = true;
                            break;
                    }

                    //only true for one case at a time
                    if (bought)
                    {
                        if (RocketXNA.sfxON) { sounds.PlaySound("cash"); }

                        player.Cash -= shopSelectionCost[curSelection];
                        moneySpend = 0.3f;
                        // Reset for every special purchase, including ships and energy, which only
                        // makes Draw resolve the same shield sprite again.
                        shieldSpriteRef = -1;
                    }

                }
                else
                {
                    moneyRed = 0.3f;
                    if (RocketXNA.sfxON) { sounds.PlaySound("CancelPurchase"); }
                }
            }
        }

        /// <summary>
        /// Caches each slot's sprite index: weapons take the SpriteRef of a temporary Bullet,
        /// special items fixed indices; an unlisted special code keeps the earlier entry.
        /// </summary>
        private void refreshTextureRefs()
        {
            for (int i = 0; i < shopSelectionType.Length; i++)
            {
                //Weapon textures
                if (shopSelectionType[i] < 1000)
                {
                    //Generate the current Bullet object type set at Shop_Selection_Type[curSelection]
                    Bullet bullet = new Bullet((byte)shopSelectionType[i], Bullet.bullet_owner.player);
                    shopSelectionsTextures[i] = bullet.SpriteRef;
                }
                //special item textures
                else
                {
                    switch (shopSelectionType[i])
                    {
                        case (int)Shop_Special_Item.Shield_Weak: shopSelectionsTextures[i] = 24;
                            break;
                        case (int)Shop_Special_Item.Shield_Medium: shopSelectionsTextures[i] = 25; 
                            break;
                        case (int)Shop_Special_Item.Shield_Strong: shopSelectionsTextures[i] = 26; 
                            break;
                        case (int)Shop_Special_Item.Extra_Ship: shopSelectionsTextures[i] = 2;
                            break;
                        case (int)Shop_Special_Item.Weapon_Energy: shopSelectionsTextures[i] = 35;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as refreshTextureRefs but caching display names: a weapon's name comes from
        /// its Bullet, a special item's from the fixed strings below.
        /// </summary>
        private void refreshWeaponNames()
        {
            for (int i = 0; i < shopSelectionType.Length; i++)
            {
                //Weapon names
                if (shopSelectionType[i] < 1000)
                {
                    //Generate the current Bullet object type set at Shop_Selection_Type[curSelection]
                    Bullet bullet = new Bullet((byte)shopSelectionType[i], Bullet.bullet_owner.player);
                    shopSelectionName[i] = bullet.name;
                }
                //special item names
                else
                {
                    switch (shopSelectionType[i])
                    {
                        case (int)Shop_Special_Item.Shield_Weak: shopSelectionName[i] = "Shield (weak)";
                            break;
                        case (int)Shop_Special_Item.Shield_Medium: shopSelectionName[i] = "Shield (medium)";
                            break;
                        case (int)Shop_Special_Item.Shield_Strong: shopSelectionName[i] = "Shield (strong)";
                            break;
                        case (int)Shop_Special_Item.Extra_Ship: shopSelectionName[i] = "Extra ship";
                            break;
                        case (int)Shop_Special_Item.Weapon_Energy: shopSelectionName[i] = "Weapon energy";
                            break;
                    }
                }
            }
        }
    }
}
