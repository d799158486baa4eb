CREATE TABLE authentication (username text, identifiers text, type text);
CREATE TABLE audit (id serial PRIMARY KEY, srcphone text, trgtphone text, description text, date timestamp, ip text, info text, app text, username text);
