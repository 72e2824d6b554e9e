/*
 * Runs array and project energy calculation against the PVWatts service that the class fixture
 * starts on a local port. The constructor points the PVWATTS_URL environment variable at it and
 * sets an API key before any array is added. It also starts the test app licensed, since
 * TestApp.Start(false) turns trial mode off. Adding an array triggers its calculation, so tests
 * inspect the results right after AddArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GarteBex;
using RenleTra;
using Xunit;

namespace EGSolar.Tests.Energy
{
    /// <summary>
    /// The array and project energy jobs against the PVWatts stand-in. Each test runs licensed
    /// (trial mode off) on a new document at the default site (23.5 N, 77.5 E) with the test
    /// library (TestApp), whose P300 panels give 0.3 kW each.
    /// </summary>
    public class EnergyTests : IClassFixture<PVWattsStandInFixture>
    {
        private readonly GarteBexApp m_app = GarteBexApp.Instance();
        private readonly FakeUserResponse m_user;

        public EnergyTests(PVWattsStandInFixture pvwatts)
        {
            // Start returns the fake user response, whose recorded messages and preset answer the
            // interactive test uses.
            m_user = TestApp.Start(false);
            Environment.SetEnvironmentVariable("PVWATTS_URL", pvwatts.Url);
            m_app.SetPVWattsAPIKey("TEST_KEY");
        }

        /// <summary>
        /// Twelve monthly values followed by the year total, 13 in all.
        /// </summary>
        private static decimal[] Months(EGProjectEnergyMonthlyData row) => new[]
        {
            row.JanData, row.FebData, row.MarData, row.AprData, row.MayData, row.JunData,
            row.JulData, row.AugData, row.SepData, row.OctData, row.NovData, row.DecData, row.Total,
        };

        [Fact]
        public void ArrayEnergy_IsDone_WithTwelveMonthlyValues_AndTotalCapacityIsTheYearlyAC()
        {
            EGSPanelsArray array = TestApp.AddArray("P300", 10);

            EGEnergyInfo info = array.ArrayEnergyInfo;
            Assert.Equal(EnergySimulationStatus.Done, array.ArrayEngSimStatus);
            Assert.Equal("", info.Errors);
            Assert.Contains("<ac_monthly>", info.PVWattsOutputXML);
            Assert.Equal(12, info.SolarRadiationMonthlyData.Count());
            Assert.Equal(12, info.SolarDCMonthlyData.Count());
            Assert.Equal(12, info.SolarACMonthlyData.Count());
            Assert.True(array.TotalCapacity > 0);
            // TotalCapacity is the sum of the monthly AC values rounded to two decimals.
            Assert.Equal(Math.Round((double)info.SolarACMonthlyData.Sum(), 2), array.TotalCapacity);

            var mixed = new EGSPanelsArray();
            mixed.SetPanelSpecID(TestApp.Spec("P300").Id);
            // Instances of two different specs in one array still give a capacity equal to the
            // rounded AC sum.
            mixed.SetPanelInstances(new[] { new EGSPanelInstance(TestApp.Spec("P300").Id), new EGSPanelInstance(TestApp.Spec("P400").Id) });
            m_app.TheDocument.AddPanelArray(mixed);
            Assert.Equal(Math.Round((double)mixed.ArrayEnergyInfo.SolarACMonthlyData.Sum(), 2), mixed.TotalCapacity);
        }

        [Fact]
        public void ArrayEnergy_TiltedTowardTheEquator_GivesMoreThanTiltedTowardThePole()
        {
            // At the 23.5 N site, a tilt equal to the latitude facing south, versus a steep tilt
            // facing north.
            EGSPanelsArray towardEquator = TestApp.AddArray("P300", 10, 23.5, 180);
            EGSPanelsArray towardPole = TestApp.AddArray("P300", 10, 60, 0);

            Assert.True(towardEquator.TotalCapacity > towardPole.TotalCapacity,
                towardEquator.TotalCapacity + " <= " + towardPole.TotalCapacity);
        }

        [Fact]
        public void ArrayEnergy_WithoutApiKey_KeepsTheErrorText_AndStaysNotdone()
        {
            // An empty key makes the service answer with an error that mentions api_key; the error
            // text is kept and the capacity is 0.
            m_app.SetPVWattsAPIKey("");

            EGSPanelsArray array = TestApp.AddArray("P300", 10);

            Assert.Equal(EnergySimulationStatus.Notdone, array.ArrayEngSimStatus);
            Assert.Contains("api_key", array.ArrayEnergyInfo.Errors);
            Assert.Equal(0, array.TotalCapacity);
        }

        [Fact]
        public void InTrialMode_NeitherTheServiceNorTheUserIsAsked()
        {
            // Port 0 lets the system choose a free port; Pending staying false shows that no
            // request reached it.
            var service = new TcpListener(IPAddress.Loopback, 0);
            service.Start();
            try
            {
                Environment.SetEnvironmentVariable("PVWATTS_URL", "http://127.0.0.1:" + ((IPEndPoint)service.LocalEndpoint).Port + "/");
                m_app.SetTrialMode(true);

                EGSPanelsArray array = TestApp.AddArray("P300", 10);
                m_app.TheDocument.CalculateEnergyInteractive();

                Assert.False(service.Pending());
                Assert.Empty(m_user.Messages);
                Assert.Equal(EnergySimulationStatus.Notdone, array.ArrayEngSimStatus);
            }
            finally
            {
                service.Stop();
            }
        }

        [Fact]
        public void DocumentReports_ListEachArray_AndATotalRowThatSumsThem()
        {
            EGSPanelsArray first = TestApp.AddArray("P300", 10);
            // A second array with fewer panels and other angles, so the two rows differ.
            EGSPanelsArray second = TestApp.AddArray("P300", 4, 10, 90);
            GarteBexDocument doc = m_app.TheDocument;
            var reports = new[]
            {
                Tuple.Create(doc.ArraySolarRadiation, (Func<EGEnergyInfo, IEnumerable<decimal>>)(e => e.SolarRadiationMonthlyData)),
                Tuple.Create(doc.ArrayDCEnergy, (Func<EGEnergyInfo, IEnumerable<decimal>>)(e => e.SolarDCMonthlyData)),
                Tuple.Create(doc.ArrayACEnergy, (Func<EGEnergyInfo, IEnumerable<decimal>>)(e => e.SolarACMonthlyData)),
            };

            foreach (var report in reports)
            {
                List<EGProjectEnergyMonthlyData> rows = report.Item1.ToList();
                Assert.Equal(new[] { first.Name, second.Name, "Total" }, rows.Select(r => r.ArrayName));
                Assert.Equal(report.Item2(first.ArrayEnergyInfo), Months(rows[0]).Take(12));
                Assert.Equal(report.Item2(second.ArrayEnergyInfo), Months(rows[1]).Take(12));
                // The total row holds the month-by-month sums of the two arrays, with the year
                // totals summed as well.
                Assert.Equal(Months(rows[0]).Zip(Months(rows[1]), (a, b) => a + b), Months(rows[2]));
            }
        }

        [Fact]
        public void CalculateEnergyInteractive_AsksTheUser_AndCalculatesOnlyOnYes()
        {
            // Added in trial mode so no calculation runs on add, then licensed so the interactive
            // run may ask.
            m_app.SetTrialMode(true);
            EGSPanelsArray array = TestApp.AddArray("P300", 10);
            m_app.SetTrialMode(false);
            GarteBexDocument doc = m_app.TheDocument;

            m_user.Answer = UserResponseResult.eNo;
            // A No answer still records one question naming the array but leaves it Notdone; Yes
            // asks again and runs it.
            doc.CalculateEnergyInteractive();
            Assert.Single(m_user.Messages);
            Assert.Contains(array.Name, m_user.Messages[0]);
            Assert.Equal(EnergySimulationStatus.Notdone, array.ArrayEngSimStatus);

            m_user.Answer = UserResponseResult.eYes;
            doc.CalculateEnergyInteractive();
            Assert.Equal(2, m_user.Messages.Count);
            Assert.Equal(EnergySimulationStatus.Done, array.ArrayEngSimStatus);
        }
    }
}
