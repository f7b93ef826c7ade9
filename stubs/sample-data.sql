-- Small made-up sample for local runs and tests (load after src/Database/schema.sql).
-- Four ZIP codes: 60614, 60615, 60616 (Chicago, IL) and 62701 (Springfield, IL), each with three
-- home-health agencies (the homehealth query skips its first row) and a hospice, a SNF/rehab
-- facility and a nursing home. Provider ids are unique across all tables.

INSERT INTO HH_Provider (Q1, Q2, Q3, Q4, Q5, Q6, Q7) VALUES
('IL', '147001', 'BIRCHWOOD HOME HEALTH', '2200 N LINCOLN AVE STE 200', 'Chicago', '60614', '3125550101'),
('IL', '147002', 'LAKEVIEW CARE AT HOME', '1850 N CLARK ST', 'Chicago', '60614', '3125550102'),
('IL', '147003', 'ORCHARD LANE HOME HEALTH', '640 W ARMITAGE AVE SUITE 5', 'Chicago', '60614', '3125550103'),
('IL', '147004', 'HYDE CIRCLE HOME HEALTH', '5300 S LAKE PARK AVE', 'Chicago', '60615', '3125550104'),
('IL', '147005', 'MIDWAY FAMILY HOME CARE', '4700 S COTTAGE GROVE AVE UNIT 3', 'Chicago', '60615', '3125550105'),
('IL', '147006', 'KENWOOD VISITING NURSES', '1340 E 47TH ST', 'Chicago', '60615', '3125550106'),
('IL', '147007', 'PRAIRIE AVENUE HOME HEALTH', '1800 S PRAIRIE AVE', 'Chicago', '60616', '3125550107'),
('IL', '147008', 'BRIDGEPORT HOME CARE', '2900 S HALSTED ST STE 12', 'Chicago', '60616', '3125550108'),
('IL', '147009', 'SOUTH LOOP NURSING AT HOME', '2150 S CANAL ST', 'Chicago', '60616', '3125550109'),
('IL', '147010', 'CAPITOL HOME HEALTH', '300 E MONROE ST', 'Springfield', '62701', '2175550110'),
('IL', '147011', 'SANGAMON HOME CARE', '525 S 6TH ST SUITE 100', 'Springfield', '62701', '2175550111'),
('IL', '147012', 'RIVERTON HOME HEALTH SERVICES', '800 E ADAMS ST', 'Springfield', '62701', '2175550112');

INSERT INTO HHCAHPS_Provider (Q1, Q2) VALUES
('147001', '4.5'),
('147002', '3.2'),
('147003', 'Not Available'),
('147004', '4.0'),
('147005', '1.5'),
('147006', '2.8'),
('147007', '5.0'),
('147008', '3.6'),
('147009', '1.0'),
('147010', '4.2'),
('147011', 'Not Available'),
('147012', '2.0');

INSERT INTO Hospice_Provider_CAHPS_Hospice_Survey_Data
(`CMS Certification Number (CCN)`, `Facility Name`, `Address Line 1`, `City/Town`, `State`, `ZIP Code`, `Telephone Number`, `Star Rating`) VALUES
('141501', 'Lantern Hospice', '2501 N Halsted St', 'Chicago', 'IL', '60614', '3125550201', '4'),
('141502', 'Quiet Harbor Hospice', '5100 S Hyde Park Blvd', 'Chicago', 'IL', '60615', '3125550202', 'Not Applicable'),
('141503', 'Evening Star Hospice', '1420 E 53rd St', 'Chicago', 'IL', '60615', '3125550203', '3'),
('141504', 'Willow Path Hospice', '2233 S Wabash Ave', 'Chicago', 'IL', '60616', '3125550204', '5'),
('141505', 'Prairie Light Hospice', '701 N 1st St', 'Springfield', 'IL', '62701', '2175550205', '2'),
('141506', 'Capital City Hospice', '120 S 5th St', 'Springfield', 'IL', '62701', '2175550206', 'Not Applicable');

INSERT INTO SNF_Inpatient_Rehabilitation_Facility_General_Information
(`CMS Certification Number (CCN)`, `Provider Name`, `Address Line 1`, `City/Town`, `State`, `ZIP Code`, `Telephone Number`) VALUES
('143025', 'Fullerton Rehabilitation Institute', '700 W Fullerton Pkwy', 'Chicago', 'IL', '60614', '3125550301'),
('143026', 'Lakeshore Rehab Center', '5550 S Shore Dr', 'Chicago', 'IL', '60615', '3125550302'),
('143027', 'Cermak Rehabilitation Hospital', '2400 S State St', 'Chicago', 'IL', '60616', '3125550303'),
('143028', 'Sangamon Valley Rehab', '410 E Capitol Ave', 'Springfield', 'IL', '62701', '2175550304');

INSERT INTO NH_Skilled_Nursing_Facility_Quality_Reporting_Program_Provider
(`CMS Certification Number (CCN)`, `Provider Name`, `Address Line 1`, `City/Town`, `State`, `ZIP Code`, `Telephone Number`) VALUES
('145001', 'Clark Street Nursing and Rehab', '2100 N Clark St', 'Chicago', 'IL', '60614', '3125550401'),
('145002', 'Ellis Park Care Center', '4900 S Ellis Ave', 'Chicago', 'IL', '60615', '3125550402'),
('145003', 'Wentworth Manor Nursing Home', '2600 S Wentworth Ave', 'Chicago', 'IL', '60616', '3125550403'),
('145004', 'Monroe Street Nursing Center', '615 E Monroe St', 'Springfield', 'IL', '62701', '2175550404');
