// Stand-in for the app's backend (REST under /api/ and Socket.IO), for local runs and tests only.
// Users, profile images, agency requests, saved agencies and taps live in memory, seeded from
// seed.json; providers are read from the MariaDB tables of src/Database/schema.sql.
// Settings: PORT (5001), DB_HOST, DB_PORT, DB_USER, DB_PASSWORD, DB_NAME, JWT_SECRET.
'use strict';

const http = require('http');
const express = require('express');
const jwt = require('jsonwebtoken');
const mysql = require('mysql2/promise');
const { Server } = require('socket.io');
const seed = require('./seed.json');

const PORT = Number(process.env.PORT || 5001);
const JWT_SECRET = process.env.JWT_SECRET || 'local-stand-in-secret';
const GEOCODE_BATCH = 5;

const pool = mysql.createPool({
  host: process.env.DB_HOST || '127.0.0.1',
  port: Number(process.env.DB_PORT || 3306),
  user: process.env.DB_USER || 'minotec',
  password: process.env.DB_PASSWORD || 'minotec',
  database: process.env.DB_NAME || 'minotec',
  connectionLimit: 5,
});

// ---- In-memory state, from the seed ----
const users = seed.users.map((u) => ({ ...u }));
const zipCodes = new Map(seed.zipCodes.map((z) => [z.zip, z]));
const coords = new Map(seed.providerCoordinates.map((c) => [c.providerId, { lat: c.lat, lon: c.lon }]));
const notGeocodable = new Set(); // providers whose ZIP is not in the ZIP table
const images = new Map(seed.profileImages.map((i) => [Number(i.userId), i]));
const requests = seed.agencyRequests.map((r) => ({ ...r }));
const saved = seed.savedAgencies.map((s) => ({ ...s }));
const taps = seed.taps.map((t) => ({ ...t }));
let nextRequestId = Math.max(0, ...requests.map((r) => r.id)) + 1;
let nextTapId = Math.max(0, ...taps.map((t) => t.id)) + 1;

const text = (v) => (typeof v === 'string' || typeof v === 'number' ? String(v).trim() : '');
const findByEmail = (email) => users.find((u) => u.email.toLowerCase() === email.toLowerCase());
const tagKey = (tag) => String(tag || '').replace(/[^0-9a-f]/gi, '').toUpperCase();
const sameTag = (a, b) => tagKey(a) !== '' && tagKey(a) === tagKey(b);

// ---- Providers (MariaDB) ----
function cmsTable(from, name, rating) {
  return {
    from, name, rating, id: '`CMS Certification Number (CCN)`', address: '`Address Line 1`',
    city: '`City/Town`', state: '`State`', zip: '`ZIP Code`', phone: '`Telephone Number`',
  };
}

const CATEGORIES = {
  homehealth: {
    from: 'HH_Provider p LEFT JOIN HHCAHPS_Provider r ON r.Q1 = p.Q2', id: 'p.Q2', name: 'p.Q3',
    address: 'p.Q4', city: 'p.Q5', state: 'p.Q1', zip: 'p.Q6', phone: 'p.Q7', rating: 'r.Q2',
  },
  hospice: cmsTable('Hospice_Provider_CAHPS_Hospice_Survey_Data', '`Facility Name`', '`Star Rating`'),
  snfrehab: cmsTable('SNF_Inpatient_Rehabilitation_Facility_General_Information', '`Provider Name`', 'NULL'),
  nursinghome: cmsTable('NH_Skilled_Nursing_Facility_Quality_Reporting_Program_Provider', '`Provider Name`', 'NULL'),
};
const ALL = Object.keys(CATEGORIES);

// where(t) builds the condition from the table's column names; values go in params only.
async function queryProviders(category, where, params) {
  const t = CATEGORIES[category];
  const sql = `SELECT DISTINCT ${t.id} AS id, ${t.name} AS name, ${t.address} AS address,
      ${t.city} AS city, ${t.state} AS state, ${t.zip} AS zip, ${t.phone} AS phone, ${t.rating} AS rating
    FROM ${t.from} WHERE ${where(t)} ORDER BY name, id`;
  const [rows] = await pool.query(sql, params);
  return rows.map((r) => ({ category, ...r }));
}

async function findProvider(id, categories) {
  for (const c of categories) {
    const [p] = await queryProviders(c, (t) => `${t.id} = ?`, [id]);
    if (p) return p;
  }
  return null;
}

const escapeLike = (s) => s.replace(/[\\%_]/g, '\\$&');

// The search text is a list of ZIP codes, "City, ST", or part of a name or city.
function searchCondition(q) {
  if (/^\d{5}(\s*,\s*\d{5})*$/.test(q)) {
    const zips = q.split(',').map((z) => z.trim());
    return { zips, params: zips, where: (t) => `${t.zip} IN (${zips.map(() => '?').join(', ')})` };
  }
  const like = `%${escapeLike(q.toLowerCase())}%`;
  const cityState = /^(.+?)\s*,\s*([A-Za-z]{2})$/.exec(q);
  if (cityState) {
    return {
      params: [cityState[1].toLowerCase(), cityState[2].toUpperCase(), like],
      where: (t) => `((LOWER(${t.city}) = ? AND UPPER(${t.state}) = ?) OR LOWER(${t.name}) LIKE ?)`,
    };
  }
  return { params: [like, like], where: (t) => `(LOWER(${t.name}) LIKE ? OR LOWER(${t.city}) LIKE ?)` };
}

const numericRating = (r) => (r != null && /^\s*\d+(\.\d+)?\s*$/.test(r) ? parseFloat(r) : null);
const BANDS = {
  all: () => true,
  '4to5': (n) => n !== null && n >= 4 && n <= 5,
  '2to3': (n) => n !== null && n >= 2 && n < 4,
  '0to1': (n) => n !== null && n >= 0 && n < 2,
  unrated: (n) => n === null,
};

function miles(a, b) {
  const rad = (d) => (d * Math.PI) / 180;
  const h = Math.sin(rad(b.lat - a.lat) / 2) ** 2
    + Math.cos(rad(a.lat)) * Math.cos(rad(b.lat)) * Math.sin(rad(b.lon - a.lon) / 2) ** 2;
  return 2 * 3958.8 * Math.asin(Math.sqrt(h));
}

function listItem(p, origin) {
  const c = coords.get(p.id);
  return {
    category: p.category, q1: p.state, q2: p.id, q3: p.name, q4: p.address, q5: p.city, q6: p.zip,
    q16: p.rating, q71: c ? c.lat : null, q72: c ? c.lon : null,
    distance: origin && c ? Math.round(miles(origin, c) * 100) / 100 : null,
  };
}

function providerDetail(p) {
  const c = coords.get(p.id);
  return {
    Category: p.category, Q1: p.state, Q2: p.id, Q3: p.name, Q4: p.address, Q5: p.city, Q6: p.zip,
    Q7: p.phone, Q16: p.rating, Q71: c ? c.lat : null, Q72: c ? c.lon : null,
  };
}

// ---- Auth ----
function tokenFor(u) {
  const claims = { role: u.role, user_id: String(u.user_id), name: `${u.first_name} ${u.last_name}`.trim(), email: u.email };
  if (u.role === 'employee') claims.employeeId = u.employeeId;
  return jwt.sign(claims, JWT_SECRET, { algorithm: 'HS256', expiresIn: '24h', noTimestamp: true });
}

function auth(req, res, next) {
  const m = /^Bearer\s+(\S+)$/i.exec(req.get('Authorization') || '');
  if (!m) return res.status(401).json({ message: 'Missing token' });
  try {
    const claims = jwt.verify(m[1], JWT_SECRET, { algorithms: ['HS256'] });
    req.user = users.find((u) => String(u.user_id) === String(claims.user_id));
  } catch {
    req.user = null;
  }
  if (!req.user) return res.status(401).json({ message: 'Invalid or expired token' });
  return next();
}

// Finds one field of a multipart/form-data body (a Buffer): { data, type } or null.
function multipartField(req, name) {
  const m = /boundary=(?:"([^"]+)"|([^;\s]+))/i.exec(req.get('Content-Type') || '');
  if (!m || !Buffer.isBuffer(req.body)) return null;
  const body = req.body;
  const delimiter = Buffer.from(`--${m[1] || m[2]}`);
  let at = body.indexOf(delimiter);
  while (at !== -1) {
    const next = body.indexOf(delimiter, at + delimiter.length);
    if (next === -1) break;
    const part = body.subarray(at + delimiter.length + 2, next - 2); // CRLF after and before delimiters
    const split = part.indexOf('\r\n\r\n');
    if (split !== -1) {
      const headers = part.subarray(0, split).toString('utf8');
      const field = /content-disposition:[^\r\n]*?;\s*name=(?:"([^"]*)"|([^;\s]*))/i.exec(headers);
      if (field && (field[1] ?? field[2]) === name) {
        const type = /^content-type:\s*([^\s;]+)/im.exec(headers);
        return { data: part.subarray(split + 4), type: type ? type[1] : 'application/octet-stream' };
      }
    }
    at = next;
  }
  return null;
}

// ---- App ----
const app = express();
const server = http.createServer(app);
const io = new Server(server, { path: '/socket.io' });
const api = express.Router();
app.use(express.json());
app.use('/api', api);

api.post('/signin', (req, res) => {
  const email = text(req.body?.email);
  const password = req.body?.password;
  if (!email || !password) return res.status(400).json({ message: 'Email and password are required' });
  const user = findByEmail(email);
  if (!user || user.password !== password) return res.status(401).json({ message: 'Invalid email or password' });
  return res.json({ message: 'Sign in successful', token: tokenFor(user) });
});

api.post('/signup', (req, res) => {
  const b = req.body || {};
  const [first, last, phone, email] = [b.first_name, b.last_name, b.phone, b.email].map(text);
  if (!first || !last || !phone || !email.includes('@') || typeof b.password !== 'string' || !b.password) {
    return res.status(400).json({ message: 'First name, last name, phone, a valid email and a password are required' });
  }
  if (findByEmail(email)) return res.status(409).json({ message: 'An account with this email already exists' });
  const user_id = Math.max(0, ...users.map((u) => u.user_id)) + 1;
  users.push({ user_id, role: 'client', email, password: b.password, first_name: first, last_name: last, phone });
  return res.status(201).json({ message: 'Account created' });
});

api.get('/user-profile', auth, (req, res) => {
  const { first_name, last_name, phone, email } = req.user;
  res.json({ first_name, last_name, phone, email });
});

api.post('/update-profile', auth, (req, res) => {
  const b = req.body || {};
  const [first, last, phone, email] = [b.first_name, b.last_name, b.phone, b.email].map(text);
  if (!first || !last || !phone || !email) return res.status(400).json({ message: 'All fields are required' });
  if (!/^[^@\s]+@[^@\s]+$/.test(email)) return res.status(400).json({ message: 'Invalid email address' });
  const other = findByEmail(email);
  if (other && other !== req.user) return res.status(400).json({ message: 'Email is already in use' });
  Object.assign(req.user, { first_name: first, last_name: last, phone, email });
  return res.json({ message: 'Profile updated' });
});

api.post('/change-password', auth, (req, res) => {
  const { currentPassword, newPassword } = req.body || {};
  if (currentPassword !== req.user.password) return res.status(400).json({ Message: 'Current password is incorrect' });
  if (typeof newPassword !== 'string' || !newPassword) return res.status(400).json({ Message: 'New password is required' });
  req.user.password = newPassword;
  return res.json({ message: 'Password changed' });
});

api.get('/profile-image/:userId', auth, (req, res) => {
  const img = images.get(Number(req.params.userId));
  if (!img) return res.status(404).json({ message: 'No profile image' });
  return res.json({ image: img.image, mime_type: img.mime_type, updated_at: img.updated_at });
});

api.post('/profile-image', auth, express.raw({ type: 'multipart/form-data', limit: '10mb' }), (req, res) => {
  const field = multipartField(req, 'image');
  if (!field || field.data.length === 0) return res.status(400).json({ message: 'Multipart field "image" is required' });
  images.set(req.user.user_id, {
    userId: req.user.user_id, image: field.data.toString('base64'), mime_type: field.type, updated_at: new Date().toISOString(),
  });
  return res.json({ message: 'Profile image updated' });
});

api.get('/providers', async (req, res) => {
  // The app sends its maps API key in an X-<vendor>-Maps-API-Key header; the key itself is not used.
  const hasKey = Object.entries(req.headers).some(([h, v]) => /^x-[a-z]+-maps-api-key$/.test(h) && v);
  if (!hasKey) return res.status(400).json({ message: 'Missing maps API key header' });
  const category = text(req.query.category || 'all').toLowerCase();
  const band = text(req.query.starRating || 'all');
  const q = text(req.query.zipcodes);
  if (category !== 'all' && !CATEGORIES[category]) return res.status(400).json({ message: 'Unknown category' });
  if (!BANDS[band]) return res.status(400).json({ message: 'Unknown starRating' });
  if (!q) return res.status(400).json({ message: 'zipcodes is required' });
  const search = searchCondition(q);
  const origin = search.zips && search.zips.length === 1 ? zipCodes.get(search.zips[0]) : null;
  const providers = [];
  for (const c of category === 'all' ? ALL : [category]) {
    for (const p of await queryProviders(c, search.where, search.params)) {
      if (BANDS[band](numericRating(p.rating))) providers.push(listItem(p, origin));
    }
  }
  return res.json({ providers });
});

api.get('/address-suggestions', async (req, res) => {
  const input = text(req.query.input).toLowerCase();
  if (!input) return res.json([]);
  const prefix = `${escapeLike(input)}%`;
  const found = { zipcode: new Set(), city: new Set(), provider: new Set() };
  for (const c of ALL) {
    const rows = await queryProviders(c, (t) => `(${t.zip} LIKE ? OR LOWER(${t.city}) LIKE ? OR LOWER(${t.name}) LIKE ?)`,
      [prefix, prefix, prefix]);
    for (const p of rows) {
      if (String(p.zip).toLowerCase().startsWith(input)) found.zipcode.add(p.zip);
      if (String(p.city).toLowerCase().startsWith(input)) found.city.add(`${p.city}, ${p.state}`);
      if (String(p.name).toLowerCase().startsWith(input)) found.provider.add(p.name);
    }
  }
  const all = Object.entries(found).flatMap(([type, values]) => [...values].sort().map((value) => ({ value, type })));
  return res.json(all.slice(0, 10));
});

api.get('/provider/:id', async (req, res) => {
  const category = text(req.query.category).toLowerCase();
  const p = await findProvider(req.params.id, CATEGORIES[category] ? [category] : ALL);
  if (!p) return res.status(404).json({ message: 'Provider not found' });
  return res.json(providerDetail(p));
});

api.get('/providers/current', auth, async (req, res) => {
  const p = req.user.providerId ? await findProvider(req.user.providerId, ALL) : null;
  if (!p) return res.status(404).json({ message: 'No provider for this user' });
  return res.json(providerDetail(p));
});

api.post('/geocode-providers', async (req, res) => {
  const pending = new Map();
  for (const c of ALL) {
    for (const p of await queryProviders(c, () => '1 = 1', [])) {
      if (!coords.has(p.id) && !notGeocodable.has(p.id)) pending.set(p.id, p);
    }
  }
  const batch = [...pending.values()].slice(0, GEOCODE_BATCH);
  let geocodedCount = 0;
  for (const p of batch) {
    const z = zipCodes.get(String(p.zip || '').trim().slice(0, 5));
    if (z) {
      coords.set(p.id, { lat: z.lat, lon: z.lon });
      geocodedCount += 1;
    } else {
      notGeocodable.add(p.id);
    }
  }
  res.json({ geocodedCount, hasMore: pending.size > batch.length, processedCount: batch.length });
});

// ---- Agency requests and saved agencies ----
function agencyUpdate(requestId, agencyId, userId, action, agencyName) {
  io.emit('agency_request_update', { requestId, agencyId, userId, action, agencyName });
}
const pendingOf = (user) => requests.filter((r) => r.userId === user.user_id && r.status === 'pending');
const requestView = (r) => ({ id: r.id, agencyId: r.agencyId, agencyName: r.agencyName, status: r.status, createdAt: r.createdAt });

api.get('/saved-agencies', auth, (req, res) => {
  res.json(saved.filter((s) => s.userId === req.user.user_id)
    .map((s) => ({ agencyId: s.agencyId, agencyName: s.agencyName, savedAt: s.savedAt })));
});

api.delete('/saved-agencies/:agencyId', auth, (req, res) => {
  const i = saved.findIndex((s) => s.userId === req.user.user_id && s.agencyId === req.params.agencyId);
  if (i === -1) return res.status(404).json({ message: 'Saved agency not found' });
  const [s] = saved.splice(i, 1);
  agencyUpdate(s.requestId || 0, s.agencyId, s.userId, 'saved_removed', s.agencyName);
  return res.json({ message: 'Saved agency removed' });
});

api.get('/pending-agency-requests', auth, (req, res) => {
  res.json(pendingOf(req.user).map(requestView));
});

api.post('/agency-requests', auth, async (req, res) => {
  const agencyId = text(req.body?.providerId);
  if (!agencyId) return res.status(400).json({ message: 'providerId is required' });
  const existing = pendingOf(req.user).find((r) => r.agencyId === agencyId);
  if (existing) return res.json(requestView(existing));
  const provider = await findProvider(agencyId, ALL);
  if (!provider) return res.status(404).json({ message: 'Provider not found' });
  const r = {
    id: nextRequestId++, userId: req.user.user_id, agencyId, agencyName: provider.name,
    status: 'pending', createdAt: new Date().toISOString(),
  };
  requests.push(r);
  agencyUpdate(r.id, r.agencyId, r.userId, 'added', r.agencyName);
  return res.json(requestView(r));
});

api.delete('/agency-requests/:agencyId', auth, (req, res) => {
  const r = pendingOf(req.user).find((x) => x.agencyId === req.params.agencyId);
  if (!r) return res.status(404).json({ message: 'Pending request not found' });
  requests.splice(requests.indexOf(r), 1);
  agencyUpdate(r.id, r.agencyId, r.userId, 'removed', r.agencyName);
  return res.json({ message: 'Request removed' });
});

api.post('/agency-requests/submit', auth, (req, res) => {
  const ids = req.body?.agencyIds;
  if (!Array.isArray(ids)) return res.status(400).json({ message: 'agencyIds must be a list' });
  const wanted = new Set(ids.map(text));
  const sent = pendingOf(req.user).filter((r) => wanted.has(r.agencyId));
  const now = new Date().toISOString();
  for (const r of sent) {
    Object.assign(r, { status: 'sent', sentAt: now });
    if (!saved.some((s) => s.userId === r.userId && s.agencyId === r.agencyId)) {
      saved.push({ userId: r.userId, agencyId: r.agencyId, agencyName: r.agencyName, savedAt: now, requestId: r.id });
    }
    agencyUpdate(r.id, r.agencyId, r.userId, 'submitted', r.agencyName);
  }
  return res.json({ message: `${sent.length} request(s) submitted`, submittedCount: sent.length });
});

// ---- Taps ----
const isTapIn = (type) => /^tap[\s_-]?in$/i.test(String(type).trim());
const isTapOut = (type) => /^tap[\s_-]?out$/i.test(String(type).trim());
const userById = (id) => users.find((u) => u.user_id === id) || {};
const pad = (n) => String(n).padStart(2, '0');
const localDate = (d) => `${d.getFullYear()}-${pad(d.getMonth() + 1)}-${pad(d.getDate())}`;
const localTime = (d) => `${pad(d.getHours())}:${pad(d.getMinutes())}:${pad(d.getSeconds())}`;

function tapView(t) {
  const e = userById(t.employeeUserId);
  const { employeeUserId, ...tap } = t;
  return { ...tap, employeeId: e.employeeId ?? null, employeeFirstName: e.first_name ?? null, employeeLastName: e.last_name ?? null };
}

api.post('/taps', auth, (req, res) => {
  if (req.user.role !== 'employee') return res.status(403).json({ message: 'Only employees record taps' });
  const b = req.body || {};
  const tagId = text(b.clientId);
  const tapType = text(b.tapType);
  if (!tagId || !tapType) return res.status(400).json({ message: 'clientId and tapType are required' });
  const tap = {
    id: nextTapId++, tagId, clientId: tagId, clientFirstName: b.clientFirstName ?? null,
    clientLastName: b.clientLastName ?? null, clientPhone: b.clientPhone ?? null,
    providerId: b.providerId ?? null, providerName: b.providerName ?? null, location: b.location ?? null,
    notes: b.notes ?? null, tapType, timestamp: new Date().toISOString(), employeeUserId: req.user.user_id,
  };
  taps.push(tap);
  return res.json(tapView(tap));
});

api.get('/taps/:tagId', auth, (req, res) => {
  const list = taps.filter((t) => sameTag(t.tagId, req.params.tagId))
    .sort((a, b) => b.timestamp.localeCompare(a.timestamp));
  res.json({ taps: list.map(tapView) });
});

api.get('/user-taps/:userId', auth, (req, res) => {
  const target = users.find((u) => String(u.user_id) === req.params.userId);
  if (!target) return res.status(404).json({ message: 'User not found' });
  const mine = (t) => (target.role === 'client' ? sameTag(t.tagId, target.tagId)
    : target.role === 'employee' && t.employeeUserId === target.user_id);
  const list = taps.filter(mine).sort((a, b) => a.timestamp.localeCompare(b.timestamp));
  const visits = [];
  list.forEach((t, i) => {
    if (!isTapIn(t.tapType)) return;
    // The next tap by the same employee at the same tag closes the visit if it is a tap out.
    const next = list.slice(i + 1).find((o) => o.employeeUserId === t.employeeUserId && sameTag(o.tagId, t.tagId));
    const start = new Date(t.timestamp);
    const end = next && isTapOut(next.tapType) ? new Date(next.timestamp) : start;
    const e = userById(t.employeeUserId);
    visits.push({
      date: localDate(start), time: localTime(start), endTime: localTime(end),
      employeeId: e.employeeId ?? null, employeeFirstName: e.first_name ?? null, employeeLastName: e.last_name ?? null,
      employeePhone: e.phone ?? null, orgId: e.orgId ?? null,
      isValidTag: users.some((u) => u.role === 'client' && sameTag(u.tagId, t.tagId)), tagId: t.tagId,
    });
  });
  return res.json({ visits });
});

api.get('/test-db', async (req, res) => {
  try {
    await pool.query('SELECT 1');
    res.json({ message: 'Database connection OK' });
  } catch (err) {
    res.status(500).json({ message: `Database error: ${err.message}` });
  }
});

app.use((req, res) => res.status(404).json({ message: 'Not found' }));
app.use((err, req, res, next) => { // eslint-disable-line no-unused-vars
  const status = err.status || err.statusCode || 500;
  if (status >= 500) console.error(err);
  res.status(status).json({ message: status >= 500 ? 'Server error' : err.message });
});

io.on('connection', (socket) => console.log(`socket connected ${socket.id}`));

server.listen(PORT, '127.0.0.1', () => console.log(`stand-in server on http://127.0.0.1:${PORT}`));
