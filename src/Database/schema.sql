-- Provider tables that Controls/DatabaseService.cs reads (MariaDB 10.11 or later).
-- Every column holds text as published: ratings are values such as '4.5', 'Not Available' or
-- 'Not Applicable'. Each table also has a phone column for the provider profile.

-- Home health agencies: Q1 state, Q2 CCN, Q3 name, Q4 address, Q5 city, Q6 ZIP, Q7 phone.
CREATE TABLE IF NOT EXISTS HH_Provider (
    Q1 VARCHAR(2),
    Q2 VARCHAR(10),
    Q3 VARCHAR(255),
    Q4 VARCHAR(255),
    Q5 VARCHAR(100),
    Q6 VARCHAR(10),
    Q7 VARCHAR(20)
);

-- Home health patient survey: Q1 CCN (joins HH_Provider.Q2), Q2 star rating.
CREATE TABLE IF NOT EXISTS HHCAHPS_Provider (
    Q1 VARCHAR(10),
    Q2 VARCHAR(20)
);

CREATE TABLE IF NOT EXISTS Hospice_Provider_CAHPS_Hospice_Survey_Data (
    `CMS Certification Number (CCN)` VARCHAR(10),
    `Facility Name` VARCHAR(255),
    `Address Line 1` VARCHAR(255),
    `City/Town` VARCHAR(100),
    `State` VARCHAR(2),
    `ZIP Code` VARCHAR(10),
    `Telephone Number` VARCHAR(20),
    `Star Rating` VARCHAR(20)
);

CREATE TABLE IF NOT EXISTS SNF_Inpatient_Rehabilitation_Facility_General_Information (
    `CMS Certification Number (CCN)` VARCHAR(10),
    `Provider Name` VARCHAR(255),
    `Address Line 1` VARCHAR(255),
    `City/Town` VARCHAR(100),
    `State` VARCHAR(2),
    `ZIP Code` VARCHAR(10),
    `Telephone Number` VARCHAR(20)
);

CREATE TABLE IF NOT EXISTS NH_Skilled_Nursing_Facility_Quality_Reporting_Program_Provider (
    `CMS Certification Number (CCN)` VARCHAR(10),
    `Provider Name` VARCHAR(255),
    `Address Line 1` VARCHAR(255),
    `City/Town` VARCHAR(100),
    `State` VARCHAR(2),
    `ZIP Code` VARCHAR(10),
    `Telephone Number` VARCHAR(20)
);
