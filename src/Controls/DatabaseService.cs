/*
 * Looks up at most ten providers in a MySQL database by category and ZIP code and maps each row to
 * a Provider. GetProvidersByCategory takes a category-specific query from GetSqlForCategory and
 * expands its @zipcodes placeholder into one numbered parameter per ZIP. It binds the values and
 * reads the aliased columns CCN, NAME, ADDRESS, CITY, STATE, ZIP and RATING into Provider
 * properties. Each call opens and disposes its own connection, and only the connection string is
 * kept between calls.
 */
using MySql.Data.MySqlClient;
using minotec.Models;

namespace minotec.Controls;

public class DatabaseService
{
    private readonly string _connectionString;

    public DatabaseService(string connectionString)
    {
        _connectionString = connectionString;
    }

    public async Task<List<Provider>> GetProvidersByCategory(string category, List<string> zipcodes)
    {
        // An unknown category throws ArgumentException here, before any connection is opened.
        string sql = GetSqlForCategory(category);
        // An empty ZIP list is replaced by one empty string so the query keeps a non-empty IN
        // list. That value matches only rows whose ZIP column is empty.
        var zipValues = zipcodes.Count > 0 ? zipcodes : new List<string> { string.Empty };
        var zipParameterNames = zipValues.Select((z, i) => $"@zip{i}").ToList();
        // For example, ["10001", "10002"] turns IN (@zipcodes) into IN (@zip0,@zip1), and the loop
        // below binds each name to its value, so ZIP text is never spliced into the SQL.
        sql = sql.Replace("@zipcodes", string.Join(",", zipParameterNames));

        // The using declarations dispose the reader, command and connection when the method
        // returns, in reverse order of creation.
        using var connection = new MySqlConnection(_connectionString);
        await connection.OpenAsync();

        using var command = new MySqlCommand(sql, connection);
        for (int i = 0; i < zipValues.Count; i++)
        {
            command.Parameters.AddWithValue(zipParameterNames[i], zipValues[i]);
        }

        using var reader = await command.ExecuteReaderAsync();
        var providers = new List<Provider>();

        while (await reader.ReadAsync())
        {
            // The column names read here are the aliases that every query in GetSqlForCategory
            // produces. A database NULL becomes an empty string through DBNull's ToString.
            providers.Add(new Provider
            {
                Category = category,
                Q2 = reader["CCN"].ToString(),
                Q3 = reader["NAME"].ToString(),
                Q4 = reader["ADDRESS"].ToString(),
                Q5 = reader["CITY"].ToString(),
                Q1 = reader["STATE"].ToString(),
                Q6 = reader["ZIP"].ToString(),
                Q16 = reader["RATING"].ToString()
            });
        }

        return providers;
    }

    private string GetSqlForCategory(string category)
    {
        // Matching ignores case, so "Hospice" and "HOSPICE" select the same query.
        switch (category.ToLower())
        {
            case "homehealth":
                // An unavailable rating becomes 0. The regex removes a SUITE, STE or UNIT number,
                // so "1 MAIN ST STE 200" becomes "1 MAIN ST".
                return @"SELECT
                        HH_Provider.Q2 AS CCN,
                        CASE WHEN HHCAHPS_Provider.Q2 = 'Not Available' THEN 0 ELSE HHCAHPS_Provider.Q2 END AS RATING,
                        HH_Provider.Q3 AS NAME,
                        TRIM(REGEXP_REPLACE(HH_Provider.Q4, '\\s*(SUITE|STE|UNIT) \\s*[0-9]+', '')) AS ADDRESS,
                        HH_Provider.Q5 AS CITY,
                        HH_Provider.Q1 AS STATE,
                        HH_Provider.Q6 AS ZIP
                    FROM HHCAHPS_Provider
                    INNER JOIN HH_Provider ON HHCAHPS_Provider.Q1 = HH_Provider.Q2
                    WHERE HH_Provider.Q6 IN (@zipcodes)
                    LIMIT 10";

            case "hospice":
                // DISTINCT drops repeated rows and LIMIT 10 caps the result, and a 'Not
                // Applicable' star rating is reported as 'N/A'.
                return @"SELECT DISTINCT
                        `CMS Certification Number (CCN)` AS CCN,
                        CASE WHEN `Star Rating` = 'Not Applicable' THEN 'N/A' ELSE `Star Rating` END AS RATING,
                        `Facility Name` AS NAME,
                        `Address Line 1` AS ADDRESS,
                        `City/Town` AS CITY,
                        `State` AS STATE,
                        `ZIP Code` AS ZIP
                    FROM Hospice_Provider_CAHPS_Hospice_Survey_Data
                    WHERE `ZIP Code` IN (@zipcodes)
                    LIMIT 10";

            // This table supplies no rating, so RATING is always the literal 'N/A'.
            case "snfrehab":
                return @"SELECT DISTINCT
                        `CMS Certification Number (CCN)` AS CCN,
                        'N/A' AS RATING,
                        `Provider Name` AS NAME,
                        `Address Line 1` AS ADDRESS,
                        `City/Town` AS CITY,
                        `State` AS STATE,
                        `ZIP Code` AS ZIP
                    FROM SNF_Inpatient_Rehabilitation_Facility_General_Information
                    WHERE `ZIP Code` IN (@zipcodes)
                    LIMIT 10";

            // This query has the same column shape and fixed 'N/A' rating as snfrehab, read from a
            // different table.
            case "nursinghome":
                return @"SELECT DISTINCT
                        `CMS Certification Number (CCN)` AS CCN,
                        'N/A' AS RATING,
                        `Provider Name` AS NAME,
                        `Address Line 1` AS ADDRESS,
                        `City/Town` AS CITY,
                        `State` AS STATE,
                        `ZIP Code` AS ZIP
                    FROM NH_Skilled_Nursing_Facility_Quality_Reporting_Program_Provider
                    WHERE `ZIP Code` IN (@zipcodes)
                    LIMIT 10";

            default:
                throw new ArgumentException("Invalid category provided");
        }
    }
}
