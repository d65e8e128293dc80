/*
 * Checks the software wallet that stands in for a hardware one (VirtualHardWareWalletService) when
 * UseRealHardWare is false: import by mnemonic or master key, signing by address index, passwords,
 * and what survives being opened again. Each test works through IHardWareWalletService.
 * VerfiyHardWare.GetZallevanSerial opens the stored wallet again, so a test can check that keys
 * and passwords held after the first service object is gone. The stored wallet is shared between
 * tests, so each test imports with force or drops the wallet first.
 */
using System;
using System.Collections.Generic;
using Xunit;
using Zallevan.BaseCores.Commons;
using Zallevan.BaseCores.Globals;
using Zallevan.BaseCores.Interfaces;
using Zallevan.BaseCores.Services;

namespace Zallevan.Tests
{
    /// <summary>L13: the software wallet (VirtualHardWareWalletService over CoinBase and libzallevan), kept in WalletData.</summary>
    public class SoftwareWalletTests
    {
        /// <summary>
        /// Every test here needs the software wallet, never a connected device.
        /// </summary>
        public SoftwareWalletTests() { TestEnv.Init(); DynamicItems.UseRealHardWare = false; }

        static List<long> Idx(long i) { return new List<long> { i }; }

        [Fact]
        public void MnemonicImportSignsAndSurvivesRestart()
        {
            // Clearing the static service makes the next read build a new one, a
            // VirtualHardWareWalletService because UseRealHardWare is false.
            DynamicItems.HardWareWalletService = null;
            IHardWareWalletService w = DynamicItems.HardWareWalletService;
            Assert.IsType<VirtualHardWareWalletService>(w);
            // The third argument true forces the import over any wallet already stored.
            Assert.True(w.SetNewMemoric(CoinBase.GetMemoryCode(0), "pw", true));
            string pub = w.GetMasterPubKey(), coinPub = w.GetCoinPubKey("0@0");
            Assert.NotEmpty(coinPub);
            Assert.NotEmpty(w.SignatureTransaction("0a0b", "pw", Idx(0), "0@0"));
            string rule;
            // The address derived from the "502@502" coin key must pass that coin's address check.
            Assert.True(CoinBase.CoinLawfulAddressPreStr("502@502", CoinBase.GetAddressByPubKey(w.GetCoinPubKey("502@502"), "502@502"), out rule));
            // a keystore signs "0@31" with the USDT code its transaction is built with
            Assert.Equal(CoinBase.SignatureByKSFile("0a0b", "{}", "pw", "207@207"), CoinBase.SignatureByKSFile("0a0b", "{}", "pw", "0@31"));

            // Opened again from storage, the wallet must give the same keys and accept the same
            // password.
            IHardWareWalletService again = VerfiyHardWare.GetZallevanSerial();
            Assert.Equal(pub, again.GetMasterPubKey());
            Assert.Equal(coinPub, again.GetCoinPubKey("0@0"));
            Assert.True(again.VerifyPassWord("pw", false));
        }

        [Fact]
        public void SameWalletAcceptedOtherRefusedUnlessForcedThenDropped()
        {
            string m = CoinBase.GetMemoryCode(0), other = CoinBase.GetMemoryCode(0);
            string mk = CoinBase.GetMasterKeyBySeed(CoinBase.GetSeedByMemoryCode(m));
            IHardWareWalletService w = VerfiyHardWare.GetZallevanSerial();
            Assert.True(w.DropWallet());
            Assert.True(w.SetNewMasteKey(mk, "pw"));
            string pub = w.GetMasterPubKey();
            // The same mnemonic as the master key is accepted, even with a new password, and the
            // public key stays the same.
            Assert.True(w.SetNewMemoric(m, "pw2"));
            Assert.Equal(pub, w.GetMasterPubKey());
            // A different wallet is refused with an exception unless forced, by mnemonic or by
            // master key, and the stored key is unchanged.
            Assert.Throws<Exception>(() => w.SetNewMemoric(other, "pw"));
            Assert.Throws<Exception>(() => w.SetNewMasteKey(CoinBase.GetMasterKeyBySeed(CoinBase.GetSeedByMemoryCode(other)), "pw"));
            Assert.Equal(pub, w.GetMasterPubKey());
            Assert.True(w.SetNewMemoric(other, "pw", true));
            Assert.NotEqual(pub, w.GetMasterPubKey());

            Assert.True(w.DropWallet());
            // After the drop, both the current object and a freshly opened one throw when asked
            // for the key.
            Assert.Throws<Exception>(() => w.GetMasterPubKey());
            Assert.Throws<Exception>(() => VerfiyHardWare.GetZallevanSerial().GetMasterPubKey());
        }

        [Fact]
        public void WrongPasswordRefusedResetAndSigningByIndex()
        {
            IHardWareWalletService w = VerfiyHardWare.GetZallevanSerial();
            Assert.True(w.SetNewMemoric(CoinBase.GetMemoryCode(0), "pw", true));
            Assert.False(w.VerifyPassWord("bad", false));
            // A wrong password gives empty strings, not exceptions.
            Assert.Equal("", w.SignatureTransaction("0a0b", "bad", Idx(0), "0@0"));
            Assert.Equal("", w.GetCoinPrivk("0@0", 0, "bad"));
            Assert.NotEmpty(w.GetCoinPrivk("0@0", 0, "pw"));
            // Indexes 0 and 1 sign with different keys, so the signatures differ.
            Assert.NotEqual(w.SignatureTransaction("0a0b", "pw", Idx(0), "0@0"), w.SignatureTransaction("0a0b", "pw", Idx(1), "0@0"));

            Assert.False(w.ResetPassWord("bad", "new", false));
            // The reset is written to storage: a freshly opened wallet accepts only the new
            // password.
            Assert.True(w.ResetPassWord("pw", "new", false));
            Assert.False(w.VerifyPassWord("pw", false));
            Assert.True(VerfiyHardWare.GetZallevanSerial().VerifyPassWord("new", false));
        }
    }
}
